using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// A node able to run through a game action and to be chained with other action nodes in a stage
    /// </summary>
    [Serializable]
    public class Node : ScriptableObject
    {
        [HideInInspector]
        public bool enabled = true;
        [HideInInspector]
        public bool visible = true;


        public Node() : base()
        {
        }

        /// <summary>
        /// Hides the UnityEngine.Object members so they are reached through Node.
        /// </summary>
        new public string name
        {
			get { return base.name; }
			set { base.name = value; }
        }

        new public HideFlags hideFlags
        {
			get { return base.hideFlags; }
			set { base.hideFlags = value; }
        }
        
        public virtual Node Clone()
        {
            // Instantiate copies serialized fields; non-serialized runtime state is not carried
            // over.
            return Instantiate(this);
        }
    }
}
