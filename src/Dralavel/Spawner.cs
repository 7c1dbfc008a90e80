/*
 * Object pool for one prefab. Spawning reactivates the first inactive pooled object or
 * instantiates a new one as a child of this spawner. Removing only deactivates an object, which
 * leaves it in the pool for reuse.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Dralavel{
    public class Spawner : MonoBehaviour{

        [SerializeField]
        public SpawnerType spawnerType;

        [SerializeField]
        GameObject prefab;

        protected List<Transform> spawnList = new List<Transform>();

        public void Init(SpawnerType type, GameObject targetPrefab){
            spawnerType = type;
            prefab = targetPrefab;
        }

        /// <summary>
        /// プレファブのアップデートを行う
        /// </summary>
        public void UpdatePrefab(GameObject newPrefab){
            // Only objects made after this call use the new prefab, and objects already pooled are
            // reused as they are.
            prefab = newPrefab;
        }

        /// <summary>
        /// 未使用のオブジェクトが存在するかどうかを調べ、現存しない場合は新たなオブジェクトを生成する。
        /// </summary>
        protected virtual Transform Pop(){
            // 押し出し
            Transform result = spawnList
                .Where(p => p.gameObject.activeSelf == false)
                .FirstOrDefault();

            /* 発見できた場合はそれを返す */
            if (result != null){
                result.gameObject.SetActive(true);
                return result;
            }

            // 候補がなかった場合は追加で生み出す
            var obj = Instantiate(prefab);
            obj.SetActive(true);
            // Parented here so that DeleteAll, which walks this transform's children, reaches it,
            // and so that the localPosition set in Spawn is measured from the spawner.
            obj.transform.SetParent(transform);
            result = obj.transform;

            spawnList.Add(result);

            return result;
        }

        public List<Transform> GetCurrentActiveObjList(){
            return spawnList.Where(p => p.gameObject.activeSelf).ToList();
        }


        /*　　　　　　　　　　　　　↓ここで呼び出す　　　　　　　　　　　　　　*/

        /// <summary>
        /// 使用可能なオブジェクトを検索する
        /// </summary>
        public Transform Spawn(){
            return Pop();
        }

        /// <summary>
        /// 使用可能なオブジェクトを検索し、引数の位置に配置したのち返す
        /// </summary>
        public Transform Spawn(Vector3 pos){
            var result = Pop();
            result.localPosition = pos;
            return result;
        }

        /// <summary>
        /// 使用可能なオブジェクトを検索し、引数の位置・角度に配置したのち返す
        /// </summary>
        public Transform Spawn(Vector3 pos, Vector3 rotation){
            var result = Spawn(pos);
            result.localRotation = Quaternion.Euler(rotation);
            return result;
        }

        /// <summary>
        /// Deactivating is enough to return a pooled object, since Pop reuses any inactive entry.
        /// </summary>
        public void Remove(GameObject obj){
            obj.SetActive(false);
        }

        public void RemoveAll(){
            // Only active pooled objects are deactivated. The loop runs over a copied list, so the
            // pool list is not changed while it is walked.
            foreach (var pooledObj in GetCurrentActiveObjList()){
                pooledObj.gameObject.SetActive(false);
            }
        }

        public void DeleteAll(){
            // Destroys every child of the spawner, pooled or not, and empties the list so later
            // spawns instantiate fresh objects.
            foreach (Transform pooledGameObject in gameObject.transform){
                Destroy(pooledGameObject.gameObject);
            }
            spawnList.Clear();
        }
    }
}
