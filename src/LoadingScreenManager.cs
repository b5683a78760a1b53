using System.Collections;
using UnityEngine;

public class LoadingScreenManager : MonoBehaviour
{
    public static LoadingScreenManager Instance;

    [SerializeField] GameObject LoadingScreen;

    private void Awake()
    {
        if (Instance != null) { Destroy(gameObject); return; }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SpawnLoading()
    {
        LoadingScreen.SetActive(true);
    }

    public void DestroyLoading()
    {
        LoadingScreen.SetActive(false);
    }

    public void StartLoading(float Seconds)
    {
        StartCoroutine(LoadingFor(Seconds));
    }

    IEnumerator LoadingFor(float Seconds)
    {
        SpawnLoading();
        yield return new WaitForSeconds(Seconds);
        DestroyLoading();
    }
}
