/*
 * Adds each level button's transform to the list on the TitleManager, found on the "Title Manager"
 * object, during Awake.
 */
using UnityEngine;

public class LevelButtonController : MonoBehaviour
{
    [Header("Button ID")]
    public int buttonId;

    [SerializeField]
    private Transform lockImage;    

    TitleManager titleManager;

    void Awake() 
    {
        titleManager = GameObject.Find("Title Manager").GetComponent<TitleManager>();
        titleManager.list_LevelButtons.Add(transform);
    }

    void Update()
    {
        
    }
}
