/*
 * Keeps one persistent LocalizationManager: the first instance is stored and kept across scene
 * loads, and later copies destroy their own GameObject.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);

    }
}
