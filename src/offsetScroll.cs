using UnityEngine;

public class offsetScroll : MonoBehaviour
{
    [SerializeField] private float offX;
    [SerializeField] private float offY;

    private float oX, oY;

    private Renderer rend;
    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Offsets accumulate at offX/offY units per second; offX 0.5 scrolls half the texture each
        // second.
        oX += offX * Time.deltaTime;
        oY += offY * Time.deltaTime;
        rend.material.SetTextureOffset("_MainTex", new Vector2(oX, oY));
    }
}
