// The scenes after the title: the map list (MapManager), the map scene (maptest: editor, test, game and
// search modes), the shared-map list (SearchScene), the world map (BigMap), the debug entry (TestMode) and
// the loading scene (LoadScene). Each builds the objects that the scripts find by name or that carry the
// scene's scripts, with the inspector values their code reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Scenes
{
    static void MapManager()
    {
        Camera();
        KeepSceneInfo();
        Transform canvas = Canvas();
        MapManagerSceneScript manager = Add<MapManagerSceneScript>(null, "MapManagerScene");
        manager.m_list = new List<string>();
        manager.m_mapListView = Obj(canvas, "MapListView");
        manager.m_mapContent = Obj(manager.m_mapListView.transform, "Content");
        Button(canvas, "NewMapButton", "New map", manager.onCreateMap);
        Button(canvas, "BackButton", "Back", manager.onBack);
    }

    static void SearchScene()
    {
        Camera();
        KeepSceneInfo();
        Transform canvas = Canvas();
        Add<Image>(canvas, "WaitIcon");
        SearchSceneScript search = Add<SearchSceneScript>(null, "SearchSceneScript");
        search.m_listView = Obj(canvas, "MapListView");
        search.m_content = Obj(search.m_listView.transform, "Content");
        Button(canvas, "SearchMapButton", "Random map", search.onSearch);
        Button(canvas, "BackButton", "Back", search.onBack);
    }

    static void TestMode()
    {
        Camera();
        Data();
        KeepSceneInfo();
        Transform canvas = Canvas();
        TestModeScript test = Add<TestModeScript>(null, "TestModeScript");
        test.m_input = Add<InputField>(canvas, "UserIdField");
        UnityAction[] users = { test.onUser1Button, test.onUser2Button, test.onUser3Button, test.onUser4Button, test.onUser5Button, test.onUser6Button };
        for (int i = 0; i < users.Length; i++) Button(canvas, "User" + (i + 1) + "Button", "sys" + (i + 1), users[i]);
        Button(canvas, "RegisterButton", "Register", test.onRegisterButton);
        Button(canvas, "LoginButton", "Login", test.onLoginButton);
        Button(canvas, "EditorButton", "Editor", test.onButton);
        Button(canvas, "PlayerButton", "Player", test.onPlayerButton);
    }

    static void LoadScene()
    {
        Camera();
        Add<LoadNextSceneScript>(null, "LoadNextScene");
    }

    static void BigMap()
    {
        Camera();
        KeepSceneInfo();
        GameObject events = EventSys();
        Transform canvas = Canvas();
        canvas.gameObject.AddComponent<GraphicRaycaster>();

        GameObject manager = new GameObject("ScenePosManager");
        ScenePosManagerScript pos = manager.AddComponent<ScenePosManagerScript>();
        manager.AddComponent<PunTestClassScript>();
        pos.m_eventSys = events;
        pos.m_ui = canvas.gameObject;
        pos.m_canEdit = false; // sectors are chosen by tap here; a release would set only half of a dragged range

        // The player's ship on the map; a line of dots streams from it to the chosen sector.
        pos.m_icon = new GameObject("PlayerIcon");
        pos.m_icon.AddComponent<SpriteRenderer>();
        GameObject dot = Hidden(new GameObject("LineDot"));
        dot.AddComponent<SpriteRenderer>();
        pos.m_icon.AddComponent<DynamicLineScript>().m_obj = dot;

        // The travel panel waits below the screen (y < 0) until a sector is tapped.
        pos.m_conUI = Obj(canvas, "ConUI");
        pos.m_conUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -460);
        Label(pos.m_conUI.transform, "DistanceText", "");
        Label(pos.m_conUI.transform, "CoinsTextCon", "");
        Label(pos.m_conUI.transform, "GemsTextCon", "");
        Button(pos.m_conUI.transform, "EditMapButton", "Edit", pos.OnEditMap);
        Button(pos.m_conUI.transform, "PlayMapButton", "Play", pos.OnPlayMap);
        Button(pos.m_conUI.transform, "DeleteMapButton", "Delete", pos.OnDeleteMap);
    }

    static void MapTest()
    {
        Camera();
        GameObject events = EventSys();
        // Opened directly (not from another scene) the map scene edits its own default map.
        if (GameObject.Find("SceneInfo") == null && GameObject.Find("DefSceneInfo") == null)
            Add<SceneLoadConfigScript>(null, "DefSceneInfo").m_command = "editMode";

        GameObject mapObj = new GameObject("MapEditor");
        ResManagerScript res = mapObj.AddComponent<ResManagerScript>();
        AutoMapShowScript map = mapObj.AddComponent<AutoMapShowScript>();
        mapObj.AddComponent<FindWayScript>(); // the generated maps' path check (loadDefMap)
        map.m_eventSys = events;

        Transform canvas = Canvas();
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        map.m_UI = canvas.gameObject;
        UnityEngine.Camera.main.GetComponent<CameraConMainScript>().m_ui = canvas.gameObject; // showNote's icons
        Add<Image>(canvas, "UIMask");
        // The scene's note line, shown in every mode (Start lays out its Text, so it stays active).
        map.m_sceneNoteUI = Obj(canvas, "SceneNoteUI");
        map.m_sceneNote = Label(map.m_sceneNoteUI.transform, "SceneNoteText", "");

        // Editor mode: the tile bar ("mainMenus", filled by showMenu from the "UIButton" prefab), the
        // category list and the tile grid under it, the tool columns, the counters.
        GameObject editor = Obj(canvas, "EditorUI");
        editor.AddComponent<GraphicRaycaster>();
        map.m_resUI = editor;
        Obj(editor.transform, "mainMenus");
        ButtonListViewScript tiles = Add<ButtonListViewScript>(editor.transform, "ResList");
        tiles.m_list = new List<GameObject>();
        tiles.m_map = map;
        tiles.m_content = Obj(tiles.transform, "Content");
        map.m_resListUI = tiles.gameObject;
        TableViewExScript groups = Add<TableViewExScript>(editor.transform, "ThemeList");
        groups.m_content = Obj(groups.transform, "Content");
        groups.m_buttonList = tiles;
        groups.m_resManager = res;
        map.m_themeListUI = groups.gameObject;
        map.m_objSysToolsMenu = Obj(editor.transform, "SysToolsMenu");
        map.m_objToolsMenu = Obj(editor.transform, "ToolsMenu");
        Add<Image>(editor.transform, "Gems");
        Label(editor.transform, "GemsText", "0");
        Add<Image>(editor.transform, "Coins");
        Label(editor.transform, "CoinsText", "0");
        Button(editor.transform, "EditorModeSysMenusButton", "Menu", map.onButtonSystemMenus);

        // Play modes (test, game, reward): one in-game UI for the single- and multi-player games.
        GameObject game = Obj(canvas, "UIInGame");
        game.AddComponent<GraphicRaycaster>();
        map.m_gameUI = map.m_gameMode1UI = map.m_RPGGameUI = game;
        foreach (string name in new[] { "CoinsText", "GemsText", "ScoreText", "TimerText", "HPText", "MPText", "LVText" })
            Label(game.transform, name, "");
        foreach (string name in new[] { "ButtonA", "ButtonB", "ButtonX", "ButtonL", "ButtonR", "ButtonPause", "ButtonItemBag" })
            Add<Image>(game.transform, name); // PlayerScript and relinkUI give them their EventTriggers
        Button(game.transform, "ButtonItemBuild", "Make", map.onButtonItemBuild); // the maker list, beside the bag
        map.m_conButton = Add<Image>(game.transform, "UIButtonCon").gameObject; // the local game's stick (lower left)
        UIToolBarScript toolbar = Add<UIToolBarScript>(game.transform, "UIItemMenu");
        toolbar.m_rm = res;
        toolbar.m_list = new List<string>();

        // Search mode: a found map shown before playing it.
        map.m_searchUI = Obj(canvas, "SearchUI");
        Label(map.m_searchUI.transform, "UserCoinsText", "0");
        Label(map.m_searchUI.transform, "SearchInfoTextUser", "");
        Label(map.m_searchUI.transform, "SearchInfoTextA", "");
        Transform bar = Obj(map.m_searchUI.transform, "SearchButtonBar").transform;
        Button(bar, "BackButton", "Back", map.onButtonSeachBack);
        Button(bar, "NextButton", "Next", map.onButtonSeachNext);
        Button(bar, "PlayButton", "Play", map.onButtonSeachPlay);

        // Dialogs, shown by CameraConMainScript.showThisUI (which pauses the game) and closed by
        // hideThisUI; "UIEditModeMask" is the editor's dim layer behind them.
        Hidden(Add<Image>(canvas, "UIEditModeMask").gameObject);
        map.m_editModeSysMenuUI = Dialog(canvas, "EditModeSysMenuUI");
        DialogButton(map.m_editModeSysMenuUI, "EditMenuResumeButton", "Resume", null);
        DialogButton(map.m_editModeSysMenuUI, "EditMenuBackButton", "Back", () => GDataClassScript.Instance.loadScene("MapManager"));
        map.m_gameModeSysMenuUI = Dialog(canvas, "GameModeSysMenuUI");
        DialogButton(map.m_gameModeSysMenuUI, "GameMenuResumeButton", "Resume", null);
        DialogButton(map.m_gameModeSysMenuUI, "GameMenuEditButton", "Edit", map.gotoEditorMode);
        DialogButton(map.m_gameModeSysMenuUI, "GameMenuBackButton", "Back", () => GDataClassScript.Instance.loadScene("TilteScene"));
        map.m_testModeSucceedUI = Dialog(canvas, "TestModeSucceedUI");
        map.m_testModeSucceedUI.AddComponent<RewardReportScript>();
        Button(map.m_testModeSucceedUI.transform, "SubmitMapButton", "Publish", map.onButtonSubmitMap);
        DialogButton(map.m_testModeSucceedUI, "TestSucceedEditButton", "Edit", map.gotoEditorMode);
        map.m_testModeEndUI = Dialog(canvas, "TestModeEndUI");
        DialogButton(map.m_testModeEndUI, "TestEndEditButton", "Edit", map.gotoEditorMode);
        map.m_testModeSubmitedUI = Dialog(canvas, "TestModeSubmitedUI");
        UnityAction published = () => { map.m_testModeSucceedUI.SetActive(false); map.gotoEditorMode(); }; // the test run's dialog closes too
        DialogButton(map.m_testModeSubmitedUI, "SubmitedOkButton", "Ok", published);
        map.m_testModeSubmitedAndShareUI = Dialog(canvas, "TestModeSubmitedAndShareUI");
        DialogButton(map.m_testModeSubmitedAndShareUI, "SubmitedShareOkButton", "Ok", published);
        map.m_gameModeSucceedUI = Dialog(canvas, "GameModeSucceedUI");
        map.m_gameModeSucceedUI.AddComponent<RewardReportScript>();
        DialogButton(map.m_gameModeSucceedUI, "GameSucceedOkButton", "Ok", () => GDataClassScript.Instance.loadScene("TilteScene"));
        map.m_gameGameEndUI = Dialog(canvas, "GameEndUI");
        DialogButton(map.m_gameGameEndUI, "GameEndRetryButton", "Retry", map.retryMap);
        DialogButton(map.m_gameGameEndUI, "GameEndBackButton", "Back", () => GDataClassScript.Instance.loadScene("TilteScene"));
        map.m_ItemShowUI = ItemDialog(canvas, "ItemShowUI");
        map.m_gameModeBuyUI = ItemDialog(canvas, "GameModeBuyUI");
    }

    // "SceneInfo" carries the next map scene's command across loads; a scene that sets it creates it
    // unless an earlier scene's copy was carried over.
    static void KeepSceneInfo()
    {
        if (GameObject.Find("SceneInfo") != null) return;
        Object.DontDestroyOnLoad(Add<SceneLoadConfigScript>(null, "SceneInfo").gameObject);
    }

    static GameObject EventSys()
    {
        GameObject events = new GameObject("EventSystem");
        events.AddComponent<EventSystem>();
        return events;
    }

    static GameObject Dialog(Transform parent, string name)
    {
        return Hidden(Obj(parent, name));
    }

    // A dialog button closes its dialog, then does what it says.
    static void DialogButton(GameObject dialog, string name, string text, UnityAction then)
    {
        Button(dialog.transform, name, text, () =>
        {
            UnityEngine.Camera.main.GetComponent<CameraConMainScript>().hideThisUI(dialog);
            if (then != null) then();
        });
    }

    // The priced-tile dialog (CommonMenusScript): its labels show the values ButtonListViewScript sets.
    static GameObject ItemDialog(Transform parent, string name)
    {
        CommonMenusScript menu = Add<CommonMenusScript>(parent, name);
        menu.m_textLabel = Label(menu.transform, name + "Text", "");
        menu.m_noteLabel = Label(menu.transform, name + "Note", "");
        menu.m_imageLabel = Add<Image>(menu.transform, name + "Image");
        Button(menu.transform, name + "OkButton", "Ok", menu.onButtonOk);
        Button(menu.transform, name + "CancelButton", "Cancel", menu.onButtonCancel);
        return Hidden(menu.gameObject);
    }
}
