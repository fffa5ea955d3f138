using UnityEngine;

/// <summary>
/// The store screen, kept alive across scenes; its buttons call Purchaser's Buy methods and its
/// result panel shows a successful purchase.
/// </summary>
public class StoreScene : MonoBehaviour
{
    public static StoreScene _instance;

    public Transform resultPanel;
    public Transform resultSuccess;

    private void Awake()
    {
        if (_instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _instance = this;
    }
}
