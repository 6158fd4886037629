/*
 * Data creater over a WWW loader that turns a loaded asset bundle into a new GameObject instance.
 * The object to copy is looked up once and cached. The search tries the bundle's main asset first,
 * then the asset with the given name, and last any GameObject among all assets. Later calls reuse
 * the cached object whatever name they pass.
 */
using System;
using UnityEngine;

using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader
{
    public class WWWCreater : DataCreaterBase<WWWLoader>
    {      
        private UnityEngine.Object m_o;

        public GameObject GetGameObject(string name)
        {
            // Only the first successful call searches the bundle; the name is ignored after that.
            if (m_o == null)
            {
                if (m_loader.GetData().assetBundle.mainAsset != null && m_loader.GetData().assetBundle.mainAsset.GetType() == typeof(GameObject))//如果是游戏对象
                {
                    m_o = m_loader.GetData().assetBundle.mainAsset;
                }
                else //只有通过名字得到相应的游戏对象
                {
                    var tTemp = m_loader.GetData().assetBundle.Load(name);
                    DebugHelper.LogError(DebugTypeEnum.ResourseLog,"o " + (tTemp != null ? tTemp.GetType().ToString() : "null"));
                    if (tTemp != null && tTemp.GetType() == typeof(GameObject))
                    {
                        m_o = tTemp;
                    }
                    else
                    {
                        // When the bundle holds several GameObjects, the loop does not stop early,
                        // so the last one found is used.
                        UnityEngine.Object[] oArr = m_loader.GetData().assetBundle.LoadAll();
                        foreach (var item in oArr)
                        {
                            DebugHelper.LogError(DebugTypeEnum.ResourseLog,"oo " + item.GetType());
                            if (item.GetType() == typeof(GameObject))
                            {
                                m_o = item;
                            }
                        }
                    }
                }
            }

            // When no GameObject was found, the URL and name are logged and null is returned.
            if (m_o == null)
            {              
		        DebugHelper.LogError(DebugTypeEnum.ResourseLog,"www url " + m_path + " not have resource name " + name + " m_o is " + m_o);
                return null;
            }

            // Each call returns a new instance of the cached asset.
            return UnityEngine.Object.Instantiate(m_o) as GameObject;
        }
    }
}
