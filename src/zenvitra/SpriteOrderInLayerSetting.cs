/*
 * In Start, and also in edit mode, sets the sprite's sorting order to its negated, truncated z.
 * Example: z -3.7 gives order 3 and z 5 gives -5, so sprites with lower z draw on top.
 */
using UnityEngine;

namespace zenvitra
{
    [RequireComponent(typeof(SpriteRenderer))]
    [ExecuteInEditMode]
    public class SpriteOrderInLayerSetting : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            UpdateOderInLayer();
        }

        public void UpdateOderInLayer()
        {
            // 負の値が大きくなるほど表示順序が大きくなるが、Z座標が奥に行くほど負の値が小さい方が手前に見えるため計算を逆転させる
            GetComponent<SpriteRenderer>().sortingOrder = (int)-transform.position.z;
        }
    }
}
