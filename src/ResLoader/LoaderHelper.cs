/*
 * Declares an empty helper class with no members.
 */
using UnityEngine;
using UnityCommon.ResLoader;

namespace UnityCommon.ResLoader
{
    public class LoaderHelper
    {
    }
}
