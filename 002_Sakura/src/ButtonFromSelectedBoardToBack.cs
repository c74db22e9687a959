using UnityEngine;

/// <summary>
/// Has no behaviour; empty Unity message methods.
/// </summary>
public class ButtonFromSelectedBoardToBack : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
