/*
 * Keeps one persistent instance across scenes and, on first launch (first_time still 0), stores 3
 * hints in PlayerPrefs.
 */
using UnityEngine;
using Facebook.Unity;

public class HintManager : MonoBehaviour
{
    public static HintManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            if (PlayerPrefs.GetInt("first_time", 0) == 0)
            {
                PlayerPrefs.SetInt("first_time", 1);
                PlayerPrefs.SetInt("hints", 3);
            }
        }
        else if (instance != this)
            Destroy(gameObject);
        DontDestroyOnLoad(gameObject);
    }
}
