using UnityEngine;

namespace UnityCommon
{
    public static class GameUnitCreater
    {
        /// <summary>
        /// A new GameObject named after T, holding a T.
        /// </summary>
        public static T CreateGameUnit<T>() where T : UnitBase
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
