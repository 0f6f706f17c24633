/*
 * Base for cutscene conditions: Update refreshes the protected _state and GetState returns it.
 * ReadXml only records the owning stage and returns false, so subclasses report success
 * themselves.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    public class ActionConditionBase
    {
        protected ConditionType Type;
        protected bool _state;

        public ActionStage ParentStage;

        public virtual void Update()
        {

        }

        public virtual bool GetState(){
            return _state;
        }

        public virtual bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            ParentStage = parent;

            return false;
        }
    }
}
