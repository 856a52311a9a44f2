using UnityEngine;

public class GameOverSystem : MonoBehaviour
{
    [SerializeField] GameObject specialRestartButton;

    // Start is called before the first frame update
    void Start()
    {
        // The button is shown only when the static flag is set; it starts hidden otherwise.
        if (SceneController.SpecialRestart)
        {
            specialRestartButton.SetActive(true);
        }
    }
}
