using System;
using UnityEngine;

namespace UnityCommon
{
    /// <summary>
    /// A game unit built from the resource that its name points to in the path list.
    /// </summary>
    public abstract class UnitBase : MonoBehaviour
    {
        public string m_resourceName;

        protected abstract void InitResource(string resourceName, Action<bool> action = null);
    }
}
