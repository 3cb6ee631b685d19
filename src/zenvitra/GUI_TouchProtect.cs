using UnityEngine;

namespace zenvitra
{
    public class GUI_TouchProtect : MonoBehaviour
    {

    

        // シングルトン
        private static GUI_TouchProtect Instance = null;
        public static GUI_TouchProtect I
        {
            get
            {
                // キャッシュ
                if (Instance == null)
                {
                    Instance = FindObjectOfType<GUI_TouchProtect>();
                }
                return Instance;
            }
        }

        private SpriteRenderer sptRenderer;
        private BoxCollider2D boxCol2D;

        public bool isEnable;

        void Awake()
        {
            if (this != I)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            sptRenderer = this.GetComponent<SpriteRenderer>();
            boxCol2D = this.GetComponent<BoxCollider2D>();

            sptRenderer.enabled = false;
            boxCol2D.enabled = false;

            // The scale is ten times the screen size in pixels; 1920 by 1080 gives 19200 by 10800.
            transform.localScale = new Vector3(Screen.width * 10, Screen.height * 10,1.0f);
        }

        public void EnableProtect(float z)
        {
            sptRenderer.enabled = true;
            boxCol2D.enabled = true;
            sptRenderer.transform.position = new Vector3(0.0f,0.0f,z);
            // The sorting order follows the requested depth: z -5 gives order 5, and fractions are
            // cut, so -5.7 also gives 5.
            sptRenderer.sortingOrder = (int)Mathf.Abs(sptRenderer.transform.position.z);
            isEnable = true;
        }

        public void DisableProtect()
        {
            sptRenderer.enabled = false;
            boxCol2D.enabled = false;
            isEnable = false;
        }

    }
}
