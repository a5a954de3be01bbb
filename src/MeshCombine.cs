/*
 * On Start, collects the GameObject of every MeshRenderer under this object and static-batches
 * them with this object as root. It then deletes and recreates the folder "Assets\<name>_copy"
 * under the working directory, which leaves that folder empty.
 */
using System.IO;
using UnityEngine;

    public class MeshCombine : MonoBehaviour
    { 
        private void Start()
        {
            MeshRenderer[] meshs = gameObject.GetComponentsInChildren<MeshRenderer>();
            GameObject[] gos = new GameObject[meshs.Length];
            for (int i=0;i<meshs.Length;i++)
            {
                gos[i] = meshs[i].gameObject;
            }
            StaticBatchingUtility.Combine(gos, this.gameObject);

            string createDict = "Assets\\" + name + "_copy";
            string projectpath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), createDict);
            print(projectpath);
            if (Directory.Exists(projectpath))
            {
                Directory.Delete(projectpath, true);
            }
            Directory.CreateDirectory(projectpath);
        }
    }
