/*
 * Static helpers for Unity scenes. The three seeded random helpers share one seed table and
 * cursor: each call reseeds Unity's global generator from the next table entry plus the whole
 * seconds of game time, then advances the cursor. The remaining helpers are independent and cover
 * several jobs: a click-wait coroutine, random points over a mesh's scaled footprint, a
 * conditional asset download, LitJson field readers, depth-first transform walks, XML
 * round-tripping, caller-name lookup and screenshots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using LitJson;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace SolsaVo
{
    public static class Generic
    {
        /// <summary>
        /// Each entry seeds one draw, and the table is used in order.
        /// </summary>
        public static int[] randomSeeds = new int[]{54, 1, 85, 90, 33, 23, 123, 78, 43, 34};
        /// <summary>
        /// This cursor is shared by CheckProb and both GetRandomCasted overloads, so interleaved
        /// calls advance a single sequence that repeats after ten draws.
        /// </summary>
        public static int randomIndex = 0;
//-----------------------------------------------------------
        public static bool CheckProb(float prob)
        {
            // InitState resets the global UnityEngine.Random state, so other code drawing from it
            // is affected too. With index 0 and Time.time 12.7 the seed is 54 + 12 = 66, and two
            // calls landing on the same index within the same second give identical draws.
            UnityEngine.Random.InitState(randomSeeds[randomIndex++] + (int) Time.time);
            // Both arguments are int literals, so the int overload runs and x is a whole number
            // from 0 to 99. CheckProb(30) is true for 30 of the 100 values; a prob of 0 or less is
            // never true, and a prob above 99 is always true.
            float x = UnityEngine.Random.Range(0, 100);

            // Wraps after the increment, so the index cycles through all ten seeds, 0 to 9.
            randomIndex %= randomSeeds.Length;
            return x < prob;
        }
        public static int GetRandomCasted(int min, int max)
        {
            UnityEngine.Random.InitState(randomSeeds[randomIndex++] + (int) Time.time);
            // The int overload excludes max, so GetRandomCasted(1, 4) yields 1, 2 or 3.
            int x = UnityEngine.Random.Range(min, max);

            randomIndex %= randomSeeds.Length;
            return x;
        }
        public static float GetRandomCasted(float min, float max)
        {
            UnityEngine.Random.InitState(randomSeeds[randomIndex++] + (int) Time.time);
            // The float overload of Range includes max.
            float x = UnityEngine.Random.Range(min, max);

            randomIndex %= randomSeeds.Length;
            return x;
        }
        
        public static IEnumerator WaitUntilClic() {
            // WaitUntil checks the predicate once per frame until the left button goes down in
            // that frame.
            yield return new WaitUntil(() =>
            {
                return Input.GetMouseButtonDown(0);
            });
            // Yielding one more frame means the caller resumes after the click's frame, so
            // GetMouseButtonDown no longer reports that same press.
            yield return null;
        }
        
        public static Vector3 GetRandomPlanePos(MeshFilter meshFilter)
        {
            // Reading .mesh rather than sharedMesh gives this filter its own mesh instance.
            Mesh mesh = meshFilter.mesh;
            Bounds bounds = mesh.bounds;
 
            // The local bounds size is scaled by lossyScale and centred on the transform position.
            // For example, position x 2, scale 3 and size 10 give a half-width of 15, so X ranges
            // from -13 to 17. Y is fixed at the object's own height, and this draw does not reseed
            // the generator.
            float minPlaneX = meshFilter.gameObject.transform.position.x - meshFilter.gameObject.transform.lossyScale.x * bounds.size.x * 0.5f;
            float maxPlaneX = meshFilter.gameObject.transform.position.x  + meshFilter.gameObject.transform.lossyScale.x * bounds.size.x * 0.5f;
            float minPlaneZ = meshFilter.gameObject.transform.position.z  - meshFilter.gameObject.transform.lossyScale.z * bounds.size.z * 0.5f;
            float maxPlaneZ = meshFilter.gameObject.transform.position.z  + meshFilter.gameObject.transform.lossyScale.z * bounds.size.z * 0.5f;
           
            Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(minPlaneX, maxPlaneX), meshFilter.gameObject.transform.position.y,
                UnityEngine.Random.Range(minPlaneZ, maxPlaneZ) );
            return spawnPos;
        }
        //-----------------------------------------------------------
        
        public static IEnumerator DownloadElementFromServer(string assetName, string serverUrl, string dataPath, MonoBehaviour owner, bool forceDownload = false)
        {
            string assetNameWithOutExtension = Path.GetFileNameWithoutExtension(assetName);
            // The existence check uses the name without its extension, while the download uses the
            // full asset name. forceDownload skips the check's outcome.
            if (FenlevelResourceUtils.CheckExistingAsset(assetNameWithOutExtension, dataPath) == string.Empty || forceDownload)
            {
                yield return FenlevelResourceUtils.DownloadResource(assetName, serverUrl, dataPath, owner);
            }
            else
            {
                // In this branch the check runs a second time, only to log its result.
                Debug.LogWarning("file found: " + FenlevelResourceUtils.CheckExistingAsset(assetNameWithOutExtension, dataPath));
                yield break;
            }
        }

        public static List<string> ParseStringArray(JsonData jsonData, string fieldName)
        {
            List<string> names = new List<string>();
            try
            {
                // Any exception, such as a missing or non-array field, is caught and logged. The
                // names read before the failure are still returned, so the list can be partial or
                // empty.
                for (int i = 0; i < jsonData[fieldName].Count; i++)
                {
                    names.Add(jsonData[fieldName][i].ToString());
                }
            }
            catch
            {
                Debug.LogError("[Fenlevel Error] Parsing field from json: " + fieldName);
            }
            return names;
        }
        
        public static List<string> GetKeysFromJsonData(JsonData jsonData)
         {
             // The method returns null for non-object data instead of throwing, so callers must
             // check for null.
             if (!jsonData.IsObject)
             {
                 Debug.LogError("Couldn't get keys because JsonData is NOT an Object!");
                 return null;
             }
             
             IDictionary dict = jsonData;
             return (List<string>) dict.Keys;
         }

        public static List<T> ArrayToList<T>(T[] array)
        {
            // OfType drops null elements, so {"a", null, "b"} becomes ["a", "b"].
            return array.OfType<T>().ToList();
        }

        public static T[] ListToArray<T>(List<T> list)
        {
            return list.ToArray();
        }
        
        public static List<Transform> GetChildRecursiveWithParent(Transform parent)
        {
            // A starting height of 1 makes the walk include the root itself.
            return Generic.GetChildRecursive(parent, 1);
        }

        /// <summary>
        /// The walk is depth-first pre-order, and only the root is skipped when height is 0. With A
        /// → B → C, GetChildRecursive(A) gives [B, C].
        /// </summary>
        public static List<Transform> GetChildRecursive(Transform parent, int height = 0)
        {
            var list = new List<Transform>();

            if(height != 0)
                list.Add(parent);

            foreach (Transform child in parent) 
            {
                List<Transform> cList = Generic.GetChildRecursive(child, height + 1);
                foreach (Transform c in cList)
                {
                    list.Add(c);
                }
            }

             return list;
        }

        /// <summary>
        /// Only the keys of names are consulted. The root is skipped at height 0, and each child's
        /// subtree is gathered through the list overload, then filtered by name. Two matches that
        /// share a name make Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, GameObject> GetChildRecursive(Transform parent, Dictionary<string, GameObject> names, int height = 0)
        {
            Dictionary<string, GameObject> goList = new Dictionary<string, GameObject>();
            
            if (height != 0)
            {
                if(names.ContainsKey(parent.name))
                    goList.Add(parent.name, parent.gameObject);
            }
            
            foreach (Transform child in parent) 
            {
                List<Transform> cList = Generic.GetChildRecursive(child, height + 1);
                foreach (Transform c in cList)
                {
                    if(names.ContainsKey(c.name))
                        goList.Add(c.name, c.gameObject);
                }
            }
            return goList;
        }
        public static string SerializeObject<T>(T toSerialize)
        {
            // The runtime type is used rather than T, so a derived object passed as its base type
            // is written with its actual type. A null argument throws here.
            XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());

            using( StringWriter textWriter = new StringWriter() )
            {
                xmlSerializer.Serialize( textWriter, toSerialize );
                return textWriter.ToString();
            }
        }

        public static T DeserializeObject<T>(string toDeserialize) where T:new()
        {
            T instance = new T();
            XmlSerializer xmlSerializer = new XmlSerializer( typeof( T ) );
            using( TextReader textReader = new StringReader( toDeserialize ) )
            {
                // The parameterless instance is replaced by the deserialized result. The XML root
                // must match typeof(T).
                instance = (T)xmlSerializer.Deserialize( textReader );
            }
            return instance;
        }
        
        /// <summary>
        /// Blocking inlining keeps this method as its own stack frame, so the frame indices below
        /// stay correct.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod()
        {
            var st = new StackTrace();
            // Frame 0 is this method and frame 1 is its caller.
            var sf = st.GetFrame(1);

            return sf.GetMethod().Name;
        }
        
        //Other
        public static void CaptureScreenShot(string name)
        {
            Application.CaptureScreenshot(name);
        }
    }
}
