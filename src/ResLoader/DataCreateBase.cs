/*
 * Declares the kinds of resource source and the contracts shared by loaders, loader managers and
 * load requirements.
 */
using UnityEngine;
using UnityCommon.ResLoader;
using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader
{
    /// <summary>
    /// In ResourceFileInfo.Path, Type_Stream and Type_Download both become a file URL under
    /// persistentDataPath, while Type_Resource and Type_NONE keep the raw path.
    /// </summary>
    public enum ResourceType
    {
        Type_NONE   = 0,
        Type_Resource   = 1,
        Type_Stream   = 2,
        Type_Download   = 3,
    }

    /*-------------------------------------------------------------------
    * 功能：加载器 
    *-------------------------------------------------------------------*/
    public interface IWorkBase
	{
        void Release();

        void Work();

        int GetCount();

        bool IsNeedDelete();//判断需要删除 没有人引用到

        void NoUse();//告诉管理器它已经不工作了 需要释放了
	}

    /*-------------------------------------------------------------------
    * 功能：加载管理器 
    *-------------------------------------------------------------------*/
    public interface IDataCreaterBase
    {
        bool IsDone();

        void Do();

        void Release();

        int GetLoaderCount();

        int GetRequirementCount();

    }

    public interface IRequirement
    {
        void DoSuccess();

        void DoError();
    }
}
