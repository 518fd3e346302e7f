// The scenes' objects, as the scenes held them: the objects that the scripts find by name or that carry
// the scenes' scripts, with the inspector values that their code needs. Built on every sceneLoaded.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// Program.cs hooks this to every sceneLoaded; a scene name with no case here builds nothing,
    /// so each name must match the name the scene is loaded by exactly.
    /// </summary>
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "TilteScene": Title(); break;
            case "MapManager": MapManager(); break;
            case "maptest": MapTest(); break;
            case "SearchScene": SearchScene(); break;
            case "BigMap": BigMap(); break;
            case "TestMode": TestMode(); break;
            case "LoadScene": LoadScene(); break;
        }
    }

    static void Title()
    {
        Camera();
        // Title and TestMode are the scenes that can run first, so both call Data to make sure the
        // shared game data exists before any button uses it.
        Data();

        Transform canvas = Canvas();
        Add<Image>(canvas, "UIMaskA");
        Add<Image>(canvas, "WaitIcon");
        Label(canvas, "UserCoinsText", "0"); // the player's coins (updateUI)
        Label(canvas, "GemsText", "0");
        Label(canvas, "UsernameText", "");
        Label(canvas, "UINoteLabel", "");
        TitleSceneMainScript title = Add<TitleSceneMainScript>(null, "TitleSceneScript");
        // These handlers read GDataClassScript.Instance only when clicked, so it is enough that
        // Data has made it by then.
        Button(canvas, "StartGameButton", "Start", () => GDataClassScript.Instance.loadScene("BigMap"));
        Button(canvas, "MapButton", "Maps", () => GDataClassScript.Instance.loadScene("MapManager"));
        Button(canvas, "SearchButton", "Search", () => GDataClassScript.Instance.loadScene("SearchScene"));
        Button(canvas, "RewardButton", "Reward", () => GDataClassScript.Instance.showRewardAd());

        title.m_waitUI = Obj(canvas, "WaitUI");
        title.m_dlg = Obj(canvas, "UsernameDlg");
        title.m_usernameField = Add<InputField>(title.m_dlg.transform, "UsernameField");
        Button(title.m_dlg.transform, "UsernameOkButton", "Ok", title.setUsername);
        Button(title.m_dlg.transform, "UsernameCancelButton", "Cancel", title.onCancel);
        // Each message starts inactive and is reached through the script's field, because
        // GameObject.Find does not find inactive objects.
        title.m_maintenanceUI = Hidden(Label(canvas, "MaintenanceUI", "The server is under maintenance").gameObject);
        title.m_updateUI = Hidden(Label(canvas, "UpdateUI", "A new version is out: please update").gameObject);
        title.m_userNote = Hidden(Label(canvas, "UserNote", "Your nickname is shown to other players").gameObject);
        title.m_loginStopUI = Hidden(Label(canvas, "LoginStopUI", "This account has been stopped").gameObject);
        title.m_loginCantUI = Hidden(Label(canvas, "LoginCantUI", "Unable to log in").gameObject);
        title.m_msgButtonText = Label(canvas, "MsgButtonText", "").gameObject;
    }

    // The game's data (kept across loads) and the resource list, in both first scenes.
    static void Data()
    {
        // The data object outlives scene loads, so returning to the title finds the earlier copy
        // and makes no second one; ResManager is not kept, so each call makes a fresh one.
        if (Object.FindObjectOfType<GDataClassScript>() == null)
        {
            GDataClassScript data = Add<GDataClassScript>(null, "GDataClassScript");
            data.m_useLeanCloudServer = true;
            Object.DontDestroyOnLoad(data.gameObject);
        }
        Add<ResManagerScript>(null, "ResManager");
    }

    static void Camera()
    {
        GameObject camera = Obj(null, "Main Camera");
        // The tag is what Camera.main looks for; DialogButton and MapTest reach
        // CameraConMainScript through it.
        camera.tag = "MainCamera";
        // A half height of 5 world units: on a 1000 pixel high screen one pixel is 10 / 1000 =
        // 0.01 units.
        camera.AddComponent<UnityEngine.Camera>().orthographicSize = 5;
        camera.AddComponent<AudioSource>();
        camera.AddComponent<CameraConMainScript>();
    }

    static Transform Canvas()
    {
        GameObject canvas = Obj(null, "Canvas");
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    static GameObject Obj(Transform parent, string name)
    {
        GameObject obj = new GameObject(name);
        // Every object gets a RectTransform, the camera and script holders too, so UI code can
        // read one on any of them.
        obj.AddComponent<RectTransform>();
        // False keeps the new object's local position and scale as made, instead of keeping its
        // world placement; a null parent leaves it at the scene's root.
        if (parent != null) obj.transform.SetParent(parent, false);
        return obj;
    }

    static T Add<T>(Transform parent, string name) where T : Component
    {
        return Obj(parent, name).AddComponent<T>();
    }

    static GameObject Hidden(GameObject obj)
    {
        obj.SetActive(false);
        return obj;
    }

    static Text Label(Transform parent, string name, string text)
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    static Button Button(Transform parent, string name, string text, UnityAction onClick)
    {
        Button button = Add<Button>(parent, name);
        // The label is a child named after the button plus "Text".
        Label(button.transform, name + "Text", text);
        button.onClick.AddListener(onClick);
        return button;
    }
}
