using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 登陆场景逻辑
/// </summary>
public class LoginSceneScript : MonoBehaviour
{

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        GDataClassScript.Instance.login();
    }


    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {

    }
}
