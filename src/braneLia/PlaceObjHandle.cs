/*
 * Spawns one of three prefab variants under a placement slot and switches its materials between a
 * half-transparent preview look and an opaque look. PlaceObj creates the list on first use.
 * __CreateObj then picks the variant by index, destroys the previous preview, instantiates the new
 * object at the slot's origin and records it. It then calls __ObjTransparentHandle, which gathers
 * the object's transforms and rewrites the materials of each MeshRenderer among them. m_listGo
 * holds every spawned object, previews included, for RemoveAtAll; curPreview holds only the latest
 * transparent one so that the next placement can replace it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace braneLia
{
    public class PlaceObjHandle
    {
        /// <summary>
        /// Every object spawned by this handler, previews included; created on the first PlaceObj
        /// and destroyed entry by entry in RemoveAtAll.
        /// </summary>
        private List<GameObject> m_listGo;
        /// <summary>
        /// The last object placed with transparent true; it is destroyed at the start of the next
        /// placement of either kind.
        /// </summary>
        private GameObject curPreview;
        public void PlaceObj(SvaePlaceObjInfo go, int index, bool transparent)
        {
            __PlaceObj(go, index, transparent);
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public void ClearWallComplete()
        {
            __ClearWallComplete();
        }
        private void __PlaceObj(SvaePlaceObjInfo go, int index, bool transparent)
        {
            if (m_listGo == null)
            { m_listGo = new List<GameObject>(); }
            __CreateObj(go, index, transparent);
        }

        private void __CreateObj(SvaePlaceObjInfo go, int index, bool transparent)
        {
            GameObject goEleObj = null;
            // Only 1, 2 and 3 select a variant; any other index leaves goEleObj null, so nothing
            // is spawned, yet the old preview is still destroyed and the slot is still tagged
            // below.
            switch (index)
            {
                case 1:
                    goEleObj = go.obj1;
                    break;
                case 2:
                    goEleObj = go.obj2;
                    break;
                case 3:
                    goEleObj = go.obj3;
                    break;
            }
            // The old preview goes before the new object is made, so at most one preview exists at
            // a time; an opaque placement also removes it, turning a preview into a real
            // placement.
            __DestroyPreview();
            if (goEleObj != null)
            {
                // Parented to the slot, then local position and rotation are zeroed, so the object
                // sits exactly on the slot's origin whatever the slot's world pose.
                GameObject gaObj = GameObject.Instantiate(goEleObj, Vector3.zero, new Quaternion(), go.transform);
                gaObj.transform.localPosition = Vector3.zero;
                gaObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                if (m_listGo != null)
                {
                    m_listGo.Add(gaObj);
                }
                // Only real placements get the smoke effect, one unit above the object, and the
                // sound; previews appear silently.
                if (!transparent)
                {
                    MainManager.Instance.ShowEffect("yan", gaObj.transform.position + new Vector3(0, 1, 0), new Vector3(90, 0, 0), null);
                    MainManager.Instance.PlayAudio(3, false);
                }
                __ObjTransparentHandle(gaObj, transparent);
                if (transparent)
                {
                    curPreview = gaObj;
                }
            }
            // Runs even when no variant was chosen, so the slot is marked as used either way.
            go.transform.tag = "Finish";
        }
        private void __ObjTransparentHandle(GameObject gaObj, bool transparent)
        {
            if (gaObj != null)
            {
                List<Transform> lisTran = __FindSelfAndChilds(gaObj.transform);
                __FindAllMaterial(lisTran, transparent);

            }
        }

        /// <summary>
        /// The root is added first, and GetComponentsInChildren with true also returns inactive
        /// descendants, so hidden parts are restyled too.
        /// </summary>
        private List<Transform> __FindSelfAndChilds(Transform tran)
        {
            List<Transform> lisTran = new List<Transform>();
            lisTran.Add(tran);
            Transform[] tranChilds = tran.GetComponentsInChildren<Transform>(true);
            if (tranChilds != null && tranChilds.Length > 0)
            {
                for (int i = 0; i < tranChilds.Length; i++)
                {
                    lisTran.Add(tranChilds[i]);
                }
            }
            return lisTran;
        }

        private void __FindAllMaterial(List<Transform> listTran, bool transparent)
        {
            for (int i = 0; i < listTran.Count; i++)
            {
                // Transforms without a MeshRenderer are skipped; reading materials yields this
                // renderer's own material instances, so the edits below do not touch the shared
                // material asset.
                MeshRenderer mesTemp = listTran[i].GetComponent<MeshRenderer>();
                if (mesTemp != null)
                {
                    int iLength = mesTemp.materials.Length;
                    if (iLength > 0)
                    {
                        for (int j = 0; j < iLength; j++)
                        {
                            Material matTemp = transparent ? SetTransparent(mesTemp.materials[j]) : SetOpaque(mesTemp.materials[j]);
                            mesTemp.materials[j] = matTemp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches a material to a blended look: alpha is forced to 0.5 while RGB is kept, e.g.
        /// (1, 0.8, 0.6, 1) becomes (1, 0.8, 0.6, 0.5). Depth writes are turned off, the
        /// premultiplied-alpha keyword is turned on and the render queue becomes 3002, past the
        /// 3000 transparent start, so it draws after opaque geometry. A null material is returned
        /// as is.
        /// </summary>
        private Material SetTransparent(Material material)
        {
            if (material != null)
            {
                Color color = material.GetColor("_Color");
                material.SetFloat("_Mode", 3);
                material.SetColor("_Color", new Color(color.r, color.g, color.b, 0.5f));
                material.SetInt("_SrcBlend", 1);
                material.SetInt("_DstBlend", 10);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3002;
            }
            return material;
        }

        /// <summary>
        /// Reverses SetTransparent's blend, depth-write and keyword settings and puts the material
        /// back in queue 2000, the opaque geometry queue; a null material is returned as is.
        /// </summary>
        private Material SetOpaque(Material material)
        {
            if (material != null)
            {
                material.SetFloat("_Mode", 0);
                material.SetInt("_SrcBlend", 1);
                material.SetInt("_DstBlend", 0);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 2000;
            }
            return material;
        }

        private void __RemoveAtAll()
        {
            if (m_listGo != null)
            {
                // Entries are destroyed and set to null, but the list keeps its length, so later
                // placements are appended after the nulls.
                for (int i = 0; i < m_listGo.Count; i++)
                {
                    GameObject.Destroy(m_listGo[i]);
                    m_listGo[i] = null;
                }
            }
        }
        private void __ClearWallComplete()
        {
        }

        private void __DestroyPreview()
        {
            if (curPreview != null)
            {
                GameObject.Destroy(curPreview);
                curPreview = null;
            }
        }
    }
}
