/*
 * Declares contracts for pools that can be cleared and for objects that free themselves.
 */
using UnityEngine;

namespace UnityCommon
{
    public interface IPool 
    {
        void Clear();
    }

    public interface IPoolObject 
    {
        void Free();
    }
}
