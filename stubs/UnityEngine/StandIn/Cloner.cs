// Stand-in engine: Instantiate. A GameObject (or a component's GameObject) is cloned with its whole tree:
// same names, active states, tags, layers, local transforms, components; the components' state is copied
// (SerializedFields.CopyFields) and references into the cloned tree are remapped to the clones. Awake/OnEnable
// of the clone run once it is placed. A ScriptableObject is copied field by field; other assets shallowly.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if (ReferenceEquals(srcGo, null) && original is Component comp) srcGo = comp.m_GameObject;
            if (!ReferenceEquals(srcGo, null))
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                GameObject clone;
                Engine.Suspend();
                try
                {
                    clone = CloneNode(srcGo, map);
                    Func<Object, Object> remap = o => { Object m; return map.TryGetValue(o, out m) ? m : o; };
                    foreach (KeyValuePair<Object, Object> pair in map)
                        if (pair.Key is Component && !(pair.Key is Transform))
                            SerializedFields.CopyFields(pair.Key, pair.Value, remap);
                    clone.name = srcGo.name + "(Clone)";
                    Engine.RefreshActivation(clone);
                    Transform ct = clone.m_Transform;
                    if (parent != null) Engine.SetParent(ct, parent, false);
                    if (position.HasValue)
                    {
                        ct.position = position.Value;
                        ct.rotation = rotation ?? Quaternion.identity;
                    }
                    else if (parent != null && worldPositionStays)
                    {
                        ct.position = srcGo.m_Transform.position;
                        ct.rotation = srcGo.m_Transform.rotation;
                    }
                }
                finally
                {
                    Engine.Resume();
                }
                return original is GameObject ? clone : map[original];
            }
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = Engine.CreateScriptableObject(so.GetType(), so.name + "(Clone)");
                SerializedFields.CopyFields(so, copy, o => o);
                Engine.AwakeScriptableObject(copy);
                return copy;
            }
            Object shallow = original.CloneShallowStandIn();
            shallow.name = original.name + "(Clone)";
            return shallow;
        }

        static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.m_Transform;
            RectTransform srt = st as RectTransform;
            GameObject go = srt != null ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            Transform t = go.m_Transform;
            if (srt != null)
            {
                RectTransform rt = (RectTransform)t;
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                rt.pivot = srt.pivot;
                rt.sizeDelta = srt.sizeDelta;
                rt.anchoredPosition3D = srt.anchoredPosition3D;
            }
            else t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_PlaceholderDepth = src.m_PlaceholderDepth;
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)SerializedFields.NewInstance(c.GetType());
                // A component that SerializedFields.NewInstance returns null for is left out of
                // the clone, where Unity's Instantiate copies every component.
                if (nc == null) continue;
                Engine.Attach(go, nc);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CloneNode(child.m_GameObject, map);
                Engine.SetParent(cc.m_Transform, t, false);
            }
            return go;
        }
    }
}
