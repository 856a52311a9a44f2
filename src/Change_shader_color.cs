using UnityEngine;

public class Change_shader_color : MonoBehaviour
{
    [SerializeField] Color shader_color;
    // Start is called before the first frame update
    void Start()
    {
        // The .material accessor gives this renderer its own copy, so shared users keep their
        // color.
        GetComponent<Renderer>().material.color = shader_color;
    }
}
