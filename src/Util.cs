/*
 * Holds four-entry map scale and centre arrays for two map kinds, and file helpers that write text
 * under Assets/Resources and read it back through Resources.Load. It also measures the distance
 * from a point to a segment in the ground plane.
 */
using System.IO;
using System.Text;
using UnityEngine;

    public static class Util

    {
        public static bool isFlushChaseAICars = true;
        public static int flushChaseAICar = 0;

        public static float[] MapScaleX = new float[] { 7.25f, 13.124f, 12.92f, 15.14f };
        public static float[] MapScaleY = new float[] { 7.43f, 13.159f, 13.25f, 14.826f };
        public static float[] MapCenterX = new float[] { 96.0f, -58.44f, -34.0f, -65.5f };
        public static float[] MapCenterY = new float[] { -43.5f, 94.95f, 110.3f, -299.0f };
        
        public static float[] RacingMapScaleX = new float[] { 10.858f, 19.9f, 20.2f, 23.3f };
        public static float[] RacingMapScaleY = new float[] { -6.415f, -11.12f, -11.26f, -12.95f };
        public static float[] RacingMapCenterX = new float[] { 104.0f, -43.34f, -29.0f, -47.0f };
        public static float[] RacingMapCenterY = new float[] { -55.64f, 115.0f, 94.0f, -304.0f };

        /// <summary>
        /// 将字符串保存为本地资源文件
        /// </summary>
        public static void SaveStringBuilderToResouce(StringBuilder stringBuilder, string file_name)
        {
            // The path is relative to the working directory, and File.CreateText replaces any
            // existing file with that name.
            string filePath = "Assets//Resources//" + file_name + ".txt";
            using (StreamWriter sw = File.CreateText(filePath))
            {
                sw.WriteLine(stringBuilder.ToString());
            }
            Debug.Log("Saved Data to：" + filePath);
        }


        /// <summary>
        /// 从本地资源文件读取字符串
        /// </summary>
        public static string ReadStringFromResouce(string file_name)
        {
            // file_name is given without an extension, as Resources.Load expects a path inside a
            // Resources folder.
            TextAsset bindata = (TextAsset)Resources.Load(file_name);
            if (bindata == null)
            {
                Debug.LogError("noFile: " + file_name);
            }
            return bindata.text;
        }

        public static float getPointToEdgeDistance(Vector3 p, Vector3 f, Vector3 t)
        {
            float dist;
            Vector3 ff = p - f;
            Vector3 ft = t - f;
            // Both dot products use only x and z. When both are positive, p lies strictly between
            // the two ends along the segment.
            float left = Vector2.Dot(new Vector2(ff.x, ff.z), new Vector2(ft.x, ft.z));

            ff = p - t;
            ft = f - t;
            float right = Vector2.Dot(new Vector2(ff.x, ff.z), new Vector2(ft.x, ft.z));

            if (right > 0 && left > 0)
            {
                // Example: f (0,0,0), t (10,0,0) and p (4,0,3) give left 40, right 60 and a
                // distance of |30| / 10 = 3. For p (12,0,1), right is -20, so the distance to the
                // nearer end, t, is used: about 2.24.
                dist = Mathf.Abs(Vector3.Cross(p - f, t - f).y / Vector3.Distance(f, t));
            }
            else
            {
                dist = Mathf.Min(Vector3.Distance(p, f), Vector3.Distance(p, t));
            }

            return dist;
        }
    }
