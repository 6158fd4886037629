/*
 * Categories that tag debug log messages, with Start and End at either end of the numbered values.
 */
using UnityEngine;

namespace UnityCommon.DebugTools
{
    public enum DebugTypeEnum
    {
        Start = 0,
        ResourseLog = 1,
        PathLog = 2,
        OtherLog = 3,
        RunningLog = 4,
        DownLoadLog = 5,
        MsgLog = 6,
        NetWorkLog = 7,
        Skill = 8,
        End = 9,
    }
}
