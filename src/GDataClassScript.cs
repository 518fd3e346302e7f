using UnityEngine;
using System.Collections.Generic;
using LitJson;      // For JSon support

using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.IO;

using System.Threading.Tasks;
using LeanCloud;

using System;

using System.Text;
using System.Net.Mail;

using System.Runtime.InteropServices;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

using Xml = System.Xml;

public class GDataClassScript : MonoBehaviour
{   
    public int m_viewMode = 0;    // 0 normal 1 view mode, click other palyer's scene
    public int m_safeAreaT = 0;
    public int m_safeAreaB = 0;

    public long m_coinsCount = 0;
    public long m_scoreCount = 0;
    public long m_gemsCount = 0;
    public int m_coinsBagsCount = 0;

    public long m_mapCount = 0;
    public long m_defGemsCount = 0;

    public long m_mapNmuberMin = 0;
    public long m_mapNumberMax = 0;

        // for the current scene
    public long m_sceneCoinsCount = 0;
    public long m_sceneAllCoinsCount = 0;

    public long m_sceneScoreCount = 0;
    public long m_sceneGemsCount = 0;

    public float m_ver = 0.0f;
    public float m_ver1 = 0.0f;

    public Text m_infoCoins;
    public Text m_infoUserCoins;
    public Text m_infoScore;
    public Text m_infoGems;
    public Text m_infoUsername;
    public Text m_infoSceneName;

    public string m_curMap = "sfScene";
    public int m_mapStartX = 10;
    public int m_mapStartY = 10;
    public int m_mapEndX = 10;
    public int m_mapEndY = 10;
    public int m_playerLoadPos = 1;

    public string curScene = string.Empty;
    public int m_playerSavedPosX = -1;
    public int m_playerSavedPosY = -1;
    public int m_playerHP = 3;

    public string m_curGame = "sfGame";
    public int m_gameMode = 2;  //0 test 1 multiplay 2 sp
    public enum GameMode { Mode_Normal = 0 }

    public int m_curMapWidth = 80;
    public int m_curMapHeight = 40;

    public string m_themeListJson = "{\"themes\": [ {\"name\": \"Blue\",\"caption\": \"Blue Game\",\"mode\":0,\"indoor\": true},{\"name\": \"Bluea\",\"caption\": \"Bluea\",\"mode\": 0,\"indoor\": false,\"bka\": \"lgi13\",\"bkb\": \"lgi14\"},{\"name\": \"Game\",\"caption\": \"Game\",\"mode\": 1,\"indoor\": false},{\"name\": \"Tank\",\"caption\": \"Tank\",\"mode\": 1,\"indoor\": false},{\"name\": \"sfGame\",\"caption\": \"sfGame\",\"mode\": 1,\"indoor\": false}]}";

    public string m_serverMsg = string.Empty;

    public bool m_use1960x1080GameCon = true;
    public int m_sceneDefW = 14;
    public int m_sceneDefH = 8;

        // save user infor to local start
    public bool m_unifiedTheme = true;
    public bool m_useLocSave = true; //alwayse save to loc
    public string m_curUserID = string.Empty;
    public int m_resSynced = 1;
    public string m_debugUserID = string.Empty;
    public string m_debugUsername = string.Empty;
    public int m_debugUser = 0;

    public string m_driveType = string.Empty;
    public string m_driveId = string.Empty;
    public string m_system = string.Empty;
    private string m_systemInfo = string.Empty;

    public string m_username = string.Empty;
    public string m_updateUrl = string.Empty;
    public string m_marketingUrl = string.Empty;

    public string m_pass = string.Empty;
    public string m_savedPass = string.Empty;

    public int m_logined = 0;
    // save user infor to local end

    public int m_syncResWhenStart = 0;

    public int m_viewID = 1010;   // view trigger 1 2010 3020 4030
    public bool m_autoName = true; //user auto name if resiger faile the name is used alrealy

    private bool m_resLoaded = false;
    public GameObject[] m_dustMinArray;

    private string m_curRewardAd = string.Empty;

    public bool m_firstRun = true;

    public bool m_showEffectTag = true;
    public bool m_dontPutGunToBag = true;

    public GameObject m_textDlg;
    public GameObject m_noteLabel;
    public GameObject m_noteObj;

    public string m_nextScene = string.Empty;
    public bool m_pushMsg = false;
    public long m_timer = 0;

    public List<System.Collections.Generic.Dictionary<string, string>> m_itemList;
    public List<System.Collections.Generic.Dictionary<string, string>> m_sceneItemList;

    public long m_userNumber = 0;
    public List<System.Collections.Generic.Dictionary<string, string>> m_msgList;
    public List<System.Collections.Generic.Dictionary<string, string>> m_worldMsgList;

    public AudioSource m_eatCoinsSound;
    public AudioSource m_commonUnAtkSound;
    public AudioSource m_levelUpSound;
    public AudioSource m_defRunSound;
    public AudioSource m_defJumpSound;
    public AudioSource m_levelSuccessSound;
    public AudioSource m_rewardSound;

    public List<LitJson.JsonData> m_mapList;

    private int m_act = 0;
    private bool m_actTag = false;
    private int m_registerTag = 0;
    private int m_loginTag = 0;
    private int m_updateUserinfoTag = 0;
    private int m_uploadItemsTag = 0;
    private int m_getCoinsTag = 0;
    private int m_loadInfoTag = 0;
    private int m_getVerTag = 0;
    private int m_msgLoaded = 0;

    private bool m_worldMsgLoaded = false;

    public bool m_userPhotonServer = false;
    public bool m_useLeanCloudServer = false;

    public ResManagerScript m_rm;
    public LngScript m_lng;
    public GameObject m_mainUI;

    public int m_sceneDetph = 0;  // 0 revers scene 1-32 simulate scene
    public bool m_coinsBagPuted = false;

    private InterstitialAd m_interstitial;

    #if UNITY_WEBGL
        [DllImport ("__Internal")]
        private static extern int _showSelectTitleDialog (string title, string msg);
    #endif

    static GDataClassScript _instance = null;         
    void Start ()
    {
        m_ver = float.Parse(Application.version);  
        m_ver1 = m_ver;

            // keep 1 decimal place
        int verTenths = (int)(m_ver * 10);
        m_ver = ((float)verTenths) / 10;

        if (m_lng == null) {
            m_lng = gameObject.AddComponent<LngScript>();
        }

        if (m_itemList == null) {
            m_itemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }

        if (m_sceneItemList == null) {
            m_sceneItemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }

        m_driveType = SystemInfo.deviceModel.ToString();
        if (m_driveType == null)
            m_driveType = string.Empty;

        m_driveId = SystemInfo.deviceUniqueIdentifier;
        if (m_driveId == null)
            m_driveId = string.Empty;

        m_systemInfo = SystemInfo.operatingSystem;
        if (m_systemInfo == null)
            m_systemInfo = string.Empty;

        m_syncResWhenStart = 0;
        m_resSynced = 1;
        linkToUI(); 

        MissionScript.addMisson("clear","Eliminate the beetle","Eliminate 5 beetles","clearlge1mode1","lgebsfGame",5,"gems",10,"coins",10);
        MissionScript.addMisson("get","Reach the fifth stage","Reach the fifth stage","gotoLevel5","gotoLevel5",1,"gems",100,"coins",100);

        if (PlayerPrefs.GetString("newInstall") != "yes") {
            outputToServer("install",m_driveId,m_driveType);
            saveLog("install",string.Empty,m_driveId);
            m_gemsCount = 400;
            saveGemsToLoc();

            PlayerPrefs.SetString("newInstall","yes");
            PlayerPrefs.Save();
        }
        else {
            saveLog("run",string.Empty,m_driveId);
        }

        Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");

        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        m_interstitial = new InterstitialAd(adUnitId);

        // Load an interstitial ad
        AdRequest request = new AdRequest.Builder().Build();
        m_interstitial.LoadAd(request);

        if (SceneManager.GetActiveScene().name == "TilteScene") {
            m_userPhotonServer = false;
        }

        if (SceneManager.GetActiveScene().name != "TestMode") {
            if (!m_userPhotonServer) {
                if (m_useLeanCloudServer) {
                    loginOrRegister();
                }
            }
        }
                
        m_savedPass = PlayerPrefs.GetString("drivenumber");

        string sys = SystemInfo.operatingSystem;
        sys = sys.ToLower();
        if (sys.IndexOf("iphone",0) >= 0) {
            m_system = "ios";
        }
        if (sys.IndexOf("mac",0) >= 0) {
            m_system = "mac";
        }
        if (sys.IndexOf("android",0) >= 0) {
            m_system = "android";
        }
        if (sys.IndexOf("windows",0) >= 0) {
            m_system = "win";
        }

        Debug.Log("info: " + SystemInfo.operatingSystem);
        Debug.Log("sys: " + m_system);
        Debug.Log("ver1: " + Application.version + " " + m_ver);

        GameObject objB = GameObject.Find("ResManager");
        if (objB) {
            m_rm = objB.GetComponent<ResManagerScript>();
        }

        if (m_useLeanCloudServer) {
            var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("Maps").WhereLessThanOrEqualTo("makever", Instance.m_ver).OrderBy("mapNumber");
            query.FindAsync().ContinueWith(t =>
            {
                if (!t.IsFaulted)
                {
                    foreach (LeanCloud.AVObject obj in t.Result)
                    {
                        m_mapNmuberMin = obj.Get<long>("mapNumber");
                        break;
                    }
                }
            });

            var query1 = new LeanCloud.AVQuery<LeanCloud.AVObject>("Maps").WhereLessThanOrEqualTo("makever", Instance.m_ver).OrderByDescending("mapNumber");
            query1.FindAsync().ContinueWith(t =>
            {
                if (!t.IsFaulted)
                {
                    foreach (LeanCloud.AVObject obj in t.Result)
                    {
                        m_mapNumberMax = obj.Get<long>("mapNumber");
                        Debug.Log("map max number: " + m_mapNumberMax);
                        break;
                    }
                }
            });
        }
    }    

    public void register()
    {
        m_act = 1;
        m_actTag = true;
        m_registerTag = 0;

        // A new account's password is random, not taken from the device id that its record holds;
        // the device keeps it under "drivenumber" once the account is registered.
        string passS = System.Guid.NewGuid().ToString("N");

        if (m_savedPass != null && m_savedPass.Length > 0) {
            passS = m_savedPass;
        }
        Debug.Log("register: " + m_curUserID);

        var user = new LeanCloud.AVUser();
        user.Username = m_curUserID;
        user.Password = passS;
        m_pass = passS;

        user.SignUpAsync().ContinueWith(t => {
            if (!t.IsFaulted) {
                LeanCloud.AVUser user1 = LeanCloud.AVUser.CurrentUser;
                user1["playername"] = m_curUserID;
                m_username = m_curUserID;

                if (m_debugUser > 0) {
                    user1["group"] = "admin";
                }
                else {
                    user1["group"] = "player";
                }

                user1["system"] = m_system;
                user1["systeminfo"] = m_systemInfo;
                user1["drivetype"] = m_driveType;

                if (m_debugUser > 0) {
                    user1["driveid"] = m_debugUserID;
                }
                else {
                    user1["driveid"] = m_driveId;
                }

                user1["gems"] = m_defGemsCount;
                m_gemsCount = m_defGemsCount;
                user1["score"] = 0;
                user1["level"] = 1;
                user1["exp"] = 0;
                user1["hp"] = 1;
                user1["mp"] = 0;
                user1["recvMsg"] = "yes";
                user1["status"] = "run";
                user1["mapCount"] = 0;
                user1["loginCount"] = 1;

                user1.SaveAsync().ContinueWith(t1 => {
                    if (!t1.IsFaulted) {
                        Debug.Log("registered: " + m_curUserID);
                        m_registerTag = 1;
                        m_logined = 1;
                    }
                    else {
                        Debug.Log("error: " + t1.Exception.Message.ToString());
                        m_registerTag = -1;
                    }
                });
            } else {
                m_registerTag = -2;
            }
        });
    }

    public void login()
    {
        string passS = m_driveId;
        if (passS == null)
            passS = "12345678";

        if(passS.Length > 6)
            passS = passS.Substring(0,6);

        if (m_savedPass != null && m_savedPass.Length > 0) {
            passS = m_savedPass;
        }

        m_loginTag = 0;
        LeanCloud.AVUser.LogInAsync(m_curUserID, passS).ContinueWith(t => {
           if (!t.IsFaulted) {
                LeanCloud.AVUser user = LeanCloud.AVUser.CurrentUser;

                if (user.Get<string>("status") == "stop") {
                    m_act = 2;
                    m_actTag = true;
                    m_loginTag = -100;
                    return;
                }

                Debug.Log("logined: " + user.Get<string>("username"));
                m_username = user.Get<string>("playername");

                m_gemsCount = (long)user["gems"];

                m_scoreCount = (long)user["score"];
                user["loginCount"] = ((long)user["loginCount"]) + 1;
                user.SaveAsync();

                m_loginTag = 1; 
                loadFromServer();

                m_logined = 1;
            } else {
                Debug.Log("error: " + t.Exception.Message.ToString());
                m_act = 2;
                m_actTag = true;
                m_loginTag = -1;
            }
        });
    }

    public void loginOrRegisterForPhoton()
    {
        string passS = PlayerPrefs.GetString("phtotnUserid");

        PhotonNetwork.AuthValues = new AuthenticationValues();
        PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
        PhotonNetwork.AuthValues.AddAuthParameter("username", string.Format("{0}", passS));
        PhotonNetwork.AuthValues.AddAuthParameter("token", string.Format("123"));
    }
    
    public void saveAItemToPhoton(string c_lid, string c_itemcategory, string c_itemtype, string c_type, long c_count)
    {
        var data = new System.Collections.Generic.Dictionary<byte, object>();
        data.Add((byte)1, c_lid);
        data.Add((byte)2, c_type);
        data.Add((byte)3, c_itemcategory);
        data.Add((byte)4, c_itemtype);
        data.Add((byte)5, (int)c_count);
        data.Add((byte)6, m_curUserID);

        PhotonNetwork.sendCustomDict(104,data);
    }

    public void getItemListFormPhoton()
    {
        Debug.Log("getItemListFormPhoton: " + m_curUserID);

        var data = new System.Collections.Generic.Dictionary<byte, object>();
        data.Add((byte)1, m_curUserID);
        PhotonNetwork.sendCustomDict(105,data);
    }

    public void loginOrRegister()
    {
        string curUserID = PlayerPrefs.GetString("userid");

        if (m_debugUser > 0) {
            curUserID = PlayerPrefs.GetString("debuguserid" + m_debugUser);
        }

        Debug.Log("loginOrRegister: " + curUserID);

        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("AppInfo");
        query.FindAsync().ContinueWith(coinsT =>
        {
            if (!coinsT.IsFaulted) {
                string rver = string.Empty;
                string status = string.Empty;

                foreach (LeanCloud.AVObject coin in coinsT.Result) {
                    LeanCloud.AVObject aCoin = coin;
                    if (aCoin.Get<string>("key") == "rver") {
                        rver = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "status") {
                        status = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForiOS" && m_system == "ios") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForAndroid" && m_system == "android") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForWin" && m_system == "win") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForMac" && m_system == "mac") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForiOS" && m_system == "ios") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForAndroid" && m_system == "android") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForWin" && m_system == "win") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForMac" && m_system == "mac") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "usercount") {
                        m_userNumber = long.Parse(aCoin.Get<string>("value"));
                        if (curUserID == null || curUserID.Length <= 0) {
                            m_userNumber ++;
                            m_curUserID = "Player" + m_userNumber;
                            Debug.Log("auto name1: " + m_curUserID);
                            aCoin["value"] = m_userNumber.ToString();
                            aCoin.SaveAsync().ContinueWith(t1 =>
                            {
                                if (!t1.IsFaulted)
                                {
                                    Debug.Log("SaveAsync");
                                }
                                else
                                {
                                    Debug.Log("error: " + t1.Exception.Message.ToString());
                                }
                            });
                        }
                    }
                    if (aCoin.Get<string>("key") == "pushMsg" && aCoin.Get<string>("value") == "yes") {
                        m_pushMsg = true;
                    }

                    if (aCoin.Get<string>("key") == "defMapWidth") {
                        m_curMapWidth = int.Parse(aCoin.Get<string>("value"));
                    }
                    if (aCoin.Get<string>("key") == "defMapHeight") {
                        m_curMapHeight = int.Parse(aCoin.Get<string>("value"));
                    }
                    if (aCoin.Get<string>("key") == "mapCount") {
                        m_mapCount = long.Parse(aCoin.Get<string>("value"));
                    }
                    if (aCoin.Get<string>("key") == "defGems") {
                        m_defGemsCount = long.Parse(aCoin.Get<string>("value"));
                    }
                    if (aCoin.Get<string>("key") == "unifiedTheme") {
                        if (aCoin.Get<string>("value") == "yes") {
                            m_unifiedTheme = true;
                        }
                        else {
                            m_unifiedTheme = false;
                        }
                    }
                    if (aCoin.Get<string>("key") == "newThemes") {
                        m_themeListJson = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "msg") {
                        m_serverMsg = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "syncRes") {
                        if (aCoin.Get<string>("value") == "yes") {
                            m_syncResWhenStart = 1;
                            m_resSynced = 0;
                        } else {
                            m_syncResWhenStart = 0;
                            m_resSynced = 1;
                        }
                    }
                }

                if (float.Parse(rver) > m_ver1) {
                    m_getVerTag = -1;
                } else if (status != "run") {
                    m_getVerTag = -2;
                } else {
                    if (curUserID != null && curUserID.Length > 0) {
                        m_curUserID = curUserID;
                        login();
                        Debug.Log("login: " + curUserID);
                    } else {
                        register();
                        Debug.Log("register");
                    }

                    Debug.Log("ver: " + rver);
                }
            } else {
                m_getVerTag = -1;
            }
        });
    }

    public void loginOrRegisterMobile()
    {
        string curUserID = PlayerPrefs.GetString("userid");
        Debug.Log("loginOrRegister: " + m_username);

        if (m_debugUser > 0) {
            curUserID = PlayerPrefs.GetString("debuguserid" + m_debugUser);
        }

        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("AppInfo");
        query.FindAsync().ContinueWith(coinsT =>
        {
            if (!coinsT.IsFaulted) {
                string rver = string.Empty;
                string status = string.Empty;

                foreach (LeanCloud.AVObject coin in coinsT.Result) {
                    LeanCloud.AVObject aCoin = coin;
                    if (aCoin.Get<string>("key") == "rver") {
                        rver = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "status") {
                        status = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForiOS" && m_system == "ios") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForAndroid" && m_system == "android") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForWin" && m_system == "win") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "urlForMac" && m_system == "mac") {
                        m_updateUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForiOS" && m_system == "ios") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForAndroid" && m_system == "android") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForWin" && m_system == "win") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "marketingPageForMac" && m_system == "mac") {
                        m_marketingUrl = aCoin.Get<string>("value");
                    }
                    if (aCoin.Get<string>("key") == "usercount") {
                        m_userNumber = long.Parse(aCoin.Get<string>("value"));
                        if (curUserID == null || curUserID.Length <= 0) {
                            m_userNumber ++;
                            m_username = "Player" + m_userNumber;
                            Debug.Log("auto name1: " + m_username);
                            aCoin["value"] = m_userNumber.ToString();
                            aCoin.SaveAsync().ContinueWith(t1 =>
                            {
                                if (!t1.IsFaulted)
                                {
                                    Debug.Log("SaveAsync");
                                }
                                else
                                {
                                    Debug.Log("error: " + t1.Exception.Message.ToString());
                                }
                            });
                        }
                    }
                    if (aCoin.Get<string>("key") == "pushMsg" && aCoin.Get<string>("value") == "yes") {
                        m_pushMsg = true;
                    }
                    if (aCoin.Get<string>("key") == "defMapWidth") {
                        m_sceneDefH = int.Parse(aCoin.Get<string>("value"));
                    }
                    if (aCoin.Get<string>("key") == "defMapHeight") {
                        m_sceneDefW = int.Parse(aCoin.Get<string>("value"));
                    }
                }

                if (float.Parse(rver) > m_ver1) {
                    m_getVerTag = -1;
                } else if (status != "run") {
                    m_getVerTag = -2;
                } else {
                    if (curUserID != null && curUserID.Length > 0) {
                        m_curUserID = curUserID;
                        loginForMobile();
                        Debug.Log("loginForMobile: " + curUserID);
                    } else {
                        registerForMobile();
                        Debug.Log("registerForMobile");
                    }

                    Debug.Log("ver: " + rver);
                }
            } else {
                m_getVerTag = -1;
            }
        });
    }

    public void registerForMobile()
    {
        m_act = 1;
        m_actTag = true;
        m_registerTag = 0;

            // check the username
        Debug.Log("register: " + m_username);

        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("MobileUser").WhereEqualTo("username",m_username);
        query.FindAsync().ContinueWith(t =>
        {
            int added = 0;
            if (!t.IsFaulted) {
                foreach (LeanCloud.AVObject obj in t.Result) {
                    LeanCloud.AVObject aRule = obj;
                    
                    added = 1;
                }
            }

            if (added == 1) {
                m_registerTag = -2;
                return;
            }


                // register
            {
                LeanCloud.AVObject gameItem = new LeanCloud.AVObject("MobileUser");
                gameItem["username"] = m_username;

                if (m_debugUser > 0) {
                    gameItem["group"] = "admin";
                }
                else {
                    gameItem["group"] = "player";
                }

                gameItem["system"] = m_system;
                gameItem["systeminfo"] = m_systemInfo;
                gameItem["drivetype"] = m_driveType;

                if (m_debugUser > 0) {
                    gameItem["driveid"] = m_debugUserID;            
                }
                else {
                    gameItem["driveid"] = m_driveId;
                }
                gameItem["gems"] = 0;
                gameItem["score"] = 0;
                gameItem["level"] = 1;
                gameItem["exp"] = 0;
                gameItem["hp"] = 0;
                gameItem["mp"] = 0;
                gameItem["recvMsg"] = "yes";
                gameItem["lastPush"] = 0;
                gameItem["status"] = "run";
                gameItem["msgCount"] = 0;
                gameItem["loginCount"] = 1;

                gameItem.SaveAsync().ContinueWith(t1 =>
                {
                    if (!t1.IsFaulted)
                    {
                        Debug.Log("registered: " + m_username);
                        m_curUserID = gameItem.ObjectId;
                        m_registerTag = 1;
                        m_logined = 1;
                    }
                    else
                    {
                        Debug.Log("error: " + t1.Exception.Message.ToString());
                        m_registerTag = -1;
                    }
                });
            }
        });
    }

    public void loginForMobile()
    {
        m_loginTag = 0;
         
        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("MobileUser");
        query.GetAsync(m_curUserID).ContinueWith(t => {
            if (!t.IsFaulted) {
                LeanCloud.AVObject user = t.Result;

                if (user.Get<string>("status") == "stop") {
                    m_act = 2;
                    m_actTag = true;
                    m_loginTag = -100;
                    return;
                }

                Debug.Log("logined: " + user.Get<string>("username"));
                m_username = user.Get<string>("username");
                m_curUserID = user.ObjectId;

                m_gemsCount = (long)user["gems"];
                m_scoreCount = (long)user["score"];
                user["loginCount"] = ((long)user["loginCount"]) + 1;
                user.SaveAsync();

                m_loginTag = 1; 
                loadFromServer();

                m_logined = 1;
            } else {
                Debug.Log("error: " + t.Exception.Message.ToString());
                m_loginTag = -1;

                registerForMobile();
            }
        });
    }
    
    public void saveMapItems(string c_mapUserid, string c_mapid, int c_x, int c_y, string c_type, string c_str)
    {
        if (c_type == "coinsBag" && int.Parse(c_str) < 1) {
            return;
        }

        LeanCloud.AVObject poly = new LeanCloud.AVObject("MapItems");
        poly["mapuserid"] = c_mapUserid;
        poly["mapid"] = c_mapid;
        poly["userid"] = m_curUserID;
        poly["username"] = m_username;
        poly["type"] = c_type;
        poly["str"] = c_str;
        poly["x"] = c_x;
        poly["y"] = c_y;
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("CoinsBag saved");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
    }

    public void getBagsCount()
    {
        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("MapItems").WhereEqualTo("mapuserid",m_curUserID);
        query.FindAsync().ContinueWith(coinsT =>
        {
            if (!coinsT.IsFaulted) {
                m_coinsBagsCount = 0;

                foreach (LeanCloud.AVObject coin in coinsT.Result) {
                    LeanCloud.AVObject aCoin = coin;
                    if (aCoin.Get<string>("type") == "coinsBag") {
                        m_coinsBagsCount ++;
                    }
                }
            }

            m_loadInfoTag = 1;
        });
    }
    
    public void saveMsg(string c_userid, string c_mapid, string c_type, string c_event, string c_str)
    {
        LeanCloud.AVObject poly = new LeanCloud.AVObject("MsgList");
        poly["mapuserid"] = c_userid;
        poly["mapid"] = c_mapid;
        poly["userid"] = m_curUserID;
        poly["username"] = m_username;
        poly["type"] = c_type;
        poly["event"] = c_event;
        poly["str"] = c_str;
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("msg saved");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
    }

    public void outputToServer(string c_class, string c_str, string c_note)
    {
        LeanCloud.AVObject poly = new LeanCloud.AVObject(c_class);
        poly["str"] = c_str;
        poly["note"] = c_note;
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("log saved");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
    }

    public void saveLog(string c_type, string c_str, string c_id = null)
    {
        LeanCloud.AVObject poly = new LeanCloud.AVObject("LogList");
        if (c_id == null) {
            poly["userid"] = m_curUserID;
        } else {
            poly["userid"] = c_id;
        }
        poly["username"] = m_username;
        poly["type"] = c_type;
        poly["driveType"] = m_driveType;
        poly["str"] = c_str;

        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("log saved");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
    }

    public void buyGems()
    {
    }

    public void saveGemsToLoc()
    {
        PlayerPrefs.SetString("gems",m_gemsCount.ToString());
        PlayerPrefs.Save();
    }

    public void loadGemsFormLoc()
    {
        string coinsCountS = PlayerPrefs.GetString("gems");

        Debug.Log("loadGemsFormLoc: " + coinsCountS);

        if (coinsCountS != null && coinsCountS.Length > 0) {
            m_gemsCount = long.Parse(coinsCountS);
        }
    }

    public void linkToUI()
    {
        if (m_noteLabel == null) {
            m_noteLabel = GameObject.Find("UINoteLabel");
        }
        if (m_noteLabel) {
            m_noteLabel.SetActive(false);
        }

        if (m_mainUI == null) {
            m_mainUI = GameObject.Find("UIInGame");
        }
        if (m_mainUI == null) {
            m_mainUI = GameObject.Find("GameCon");
        }
        if (m_mainUI == null) {
            m_mainUI = GameObject.Find("GameRPGCon");
        }
        if (m_mainUI == null) {
            m_mainUI = GameObject.Find("NewUIAndButton");
        }

        float w = Screen.width;
        float h = Screen.height;

        float s = w/16;
        float y = Screen.height/16;
        float th = s;
        float ly = -s;

        {
            GameObject obj = m_noteLabel;
            if (obj) {
                RectTransform r = obj.GetComponent<RectTransform>();
                if (r) {
                    r.sizeDelta = new Vector2(w,y*1.3f);
                    r.anchoredPosition = new Vector2(0,0);
                }
                obj.GetComponentInChildren<Text>().GetComponent<RectTransform>().sizeDelta = r.sizeDelta;
                obj.GetComponentInChildren<Text>().GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
                obj.GetComponentInChildren<Text>().fontSize = (int)(y*0.4f);
            }
        }
    }

    public void mapClear()
    {
        if (m_mapList == null) {
            m_mapList = new List<LitJson.JsonData>();
        }

        m_mapList.Clear();
    }
    
    public void mapAdd(string c_filename, int c_max, long c_updatetime)
    {
        string obj = c_filename;
        int first = obj.IndexOf("SX");
        if (first < 0) {
            return;
        }

        int second = obj.IndexOf("SY");
        int third = obj.IndexOf("EX");
        int forth = obj.IndexOf("EY");
        int fifth = obj.IndexOf("END");

        LitJson.JsonData mapInfoObj = new LitJson.JsonData();
        string str = obj.Substring(first + 2,second - first - 2);
        mapInfoObj["sx"] = int.Parse(str);
        str = obj.Substring(second + 2,third - second - 2);
        mapInfoObj["sy"] = int.Parse(str);
        str = obj.Substring(third + 2, forth - third -2);
        mapInfoObj["ex"] = int.Parse(str);
        str = obj.Substring(forth + 2,fifth - forth -2);
        mapInfoObj["ey"] = int.Parse(str);
        mapInfoObj["name"] = obj;
        mapInfoObj["sel"] = false;
        mapInfoObj["max"] = c_max;
        mapInfoObj["updatetime"] = c_updatetime;

        if (m_mapList == null) {
            m_mapList = new List<LitJson.JsonData>();
        }

        m_mapList.Add(mapInfoObj);
    }
    
    public LitJson.JsonData mapGetFileUsePos(int c_x, int c_y)
    {
        Debug.Log("mapGetFileUsePos: " + c_x + " " + c_y);

        string fileName = Application.persistentDataPath + "/" + GDataClassScript.Instance.m_curMap + "DETPH" + GDataClassScript.Instance.m_sceneDetph + "SX" + c_x + "SY" 
            + c_y + "EX" + c_x + "EY" + c_y + "END";
        if (File.Exists(fileName)) {
            LitJson.JsonData mapInfoObj = new LitJson.JsonData();

            Instance.m_mapStartX = c_x;
            Instance.m_mapStartY = c_y;
            Instance.m_mapEndX = c_x;
            Instance.m_mapEndY = c_y;
            mapInfoObj["sel"] = true;

            return mapInfoObj;
        }
        
            // Load from res
        fileName = GDataClassScript.Instance.m_curMap + "DETPH" + GDataClassScript.Instance.m_sceneDetph + "SX" + c_x + "SY" + c_y + "EX" + c_x + "EY" + c_y + "END";
        if (Resources.Load("level/" + fileName) != null) {
            LitJson.JsonData mapInfoObj = new LitJson.JsonData();

            Instance.m_mapStartX = c_x;
            Instance.m_mapStartY = c_y;
            Instance.m_mapEndX = c_x;
            Instance.m_mapEndY = c_y;
            mapInfoObj["sel"] = true;

            return mapInfoObj;
        }
        
        if (m_mapList == null) {
            m_mapList = new List<LitJson.JsonData>();
        }

            // Load from server
        for (int j = 0;j < m_mapList.Count; j ++) {
            LitJson.JsonData item = m_mapList[j];
            string str = item["name"].ToString();
            string fn = Application.persistentDataPath + "/" + str + ".xml";

            int first = str.IndexOf("SX");
            if (first < 0) {
                continue;
            }

            int second = str.IndexOf("SY");
            int third = str.IndexOf("EX");
            int forth = str.IndexOf("EY");
            int fifth = str.IndexOf("END");

            LitJson.JsonData mapInfoObj = new LitJson.JsonData();
            if (File.Exists(fn)) {
                mapInfoObj["loc"] = true;
            }
            else {
                mapInfoObj["loc"] = false;
            }

            string numS = str.Substring(first + 2,second - first - 2);
            int sx = int.Parse(numS);
            numS = str.Substring(second + 2,third - second - 2);
            int sy = int.Parse(numS);
            numS = str.Substring(third + 2, forth - third -2);
            int ex = int.Parse(numS);
            numS = str.Substring(forth + 2,fifth - forth -2);
            int ey = int.Parse(numS);

            if (c_x >= sx && c_x <= ex && c_y >= sy && c_y <= ey) {
                Instance.m_mapStartX = sx;
                Instance.m_mapStartY = sy;
                Instance.m_mapEndX = ex;
                Instance.m_mapEndY = ey;

                Debug.Log("find: " + item.ToJson());
                return item;
            }
        }
        
        return null;
    }
    
    public void mapSync()
    {
        for (int j = 0;j < m_mapList.Count; j ++) {
            LitJson.JsonData item = m_mapList[j];
            string savedTime = PlayerPrefs.GetString(item["name"].ToString() + "Time");
            if (savedTime == null) {
                savedTime = "0";
            }
            if(savedTime==string.Empty){
                savedTime = "0";
            }

            long locUpdateTime = long.Parse(savedTime);
            if ((long)item["updatetime"] > locUpdateTime) {
                PhotonNetwork.getmap((string)item["name"].ToString(),"save");
            }
        }
    }

    void FixedUpdate()
    {
        m_timer ++;

    }

    void Update()
    {
        if (m_syncResWhenStart > 0 && m_resSynced == 0) {
            if (m_syncResWhenStart == 1) {
                if (m_rm) {
                    m_rm.loadRes();
                    m_rm.syncRes();
                }
                m_syncResWhenStart = 2;
            }
            return;
        }

        if (m_serverMsg != null && m_serverMsg.Length > 0) {
            LitJson.JsonData msg = LitJson.JsonMapper.ToObject(m_serverMsg);
            if (msg.Contains("id") && msg["id"] != null) {
                if (PlayerPrefs.GetString(msg["id"].ToString()) != "showed") {
                    GameObject objCanvas = GameObject.Find("Canvas");
                    if (objCanvas) {
                        GameObject o = (GameObject)Resources.Load("ShowServerMsgDlgUI");
                        if (o) {
                            o = (GameObject)Instantiate(o);
                            o.transform.parent = objCanvas.transform;
                            Instance.handleUI(o);

                            o.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0); 
                            GameObject.Find("UIShowServerMsg").GetComponent<ShowServerMsgDlgScript>().initWithJsonString(m_serverMsg);
                        }
                    }
                }
            }
            m_serverMsg = string.Empty;
        }

        if (m_getVerTag == -1) {
            GameObject o = GameObject.Find("TitleSceneScript");
            if (o) {
                if (o.GetComponent<TitleSceneMainScript>().m_updateUI) {
                    o.GetComponent<TitleSceneMainScript>().m_updateUI.SetActive(true);
                }
                if (o.GetComponent<TitleSceneMainScript>().m_waitUI) { 
                    o.GetComponent<TitleSceneMainScript>().m_waitUI.SetActive(false);
                }
            }
        }
        if (m_getVerTag == -2) {
            GameObject o = GameObject.Find("TitleSceneScript");
            if (o) {
                if (o.GetComponent<TitleSceneMainScript>().m_maintenanceUI) {
                    o.GetComponent<TitleSceneMainScript>().m_maintenanceUI.SetActive(true);
                }
                if (o.GetComponent<TitleSceneMainScript>().m_waitUI) {
                    o.GetComponent<TitleSceneMainScript>().m_waitUI.SetActive(false);
                }
            }
        }

        if (m_worldMsgLoaded) {
            showAMsg();
            m_worldMsgLoaded = false;
        }

        if(!m_actTag){
            return;
        }

        if (m_act == 1 && m_registerTag != 0) {
            if (m_registerTag == 1) {
                updateUI();

                PlayerPrefs.SetString("username",m_username);
                PlayerPrefs.SetString("drivenumber",m_pass); 
                m_savedPass = m_pass;

                if (m_debugUser > 0) {
                    PlayerPrefs.SetString("debuguserid" + m_debugUser,m_curUserID);
                }
                else {
                    PlayerPrefs.SetString("userid",m_curUserID);
                    #if UNITY_WEBGL
                        _showSelectTitleDialog (Instance.m_curUserID, string.Empty);
                    #endif
                }

                    // show reward
                if (m_gemsCount > 0) {
                    GameObject canvasObj = GameObject.Find("Canvas");
                    if (canvasObj) {
                        GameObject o = (GameObject)Resources.Load("UIShowMessageDlg");
                        if (o) {
                            o = (GameObject)Instantiate(o);
                            o.transform.parent = canvasObj.transform;
                            Instance.handleUI(o);

                            o.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0); 
                            GameObject.Find("UIShowMessageDlgTitle").GetComponent<Text>().text = "Novice packs";
                            GameObject.Find("UIShowMessageDlgText").GetComponent<Text>().text = "You've got a reward of " + m_gemsCount + " gems that can be used to build your scene.";
                        }
                    }
                }

                    // set theme
                if (m_unifiedTheme) {
                    PlayerPrefs.SetString("unifiedTheme","yes");
                }
                else {
                    PlayerPrefs.SetString("unifiedTheme","no");
                }

            } else {
                if (m_registerTag == -2) { // The username is used
                    if (m_autoName) {
                        m_curUserID = "Player" + m_userNumber;
                        m_userNumber ++;
                        Debug.Log("auto name: " + m_curUserID);
                        register();
                        return;
                    } else {
                        showNote("This nickname is already in use, we have recommended a nickname for you, or you can re-enter a new one");

                        GameObject o = GameObject.Find("TitleSceneScript");
                        if (o) {
                            o.GetComponent<TitleSceneMainScript>().m_usernameField.text = "Player" + m_userNumber;
                            o.GetComponent<TitleSceneMainScript>().m_dlg.SendMessage("onWaitEnd",SendMessageOptions.DontRequireReceiver);
                        }
                        m_act = 0;
                        m_actTag = false;
                        m_registerTag = 0;

                        return;
                    }
                } else {
                    showNote("Unable to connect to server. You cannot take adventures, but can use some offline content, e.g. editing your scene");
                }
            }

            showNote(string.Empty);
            GameObject obj = GameObject.Find("UIMaskA");
            if (obj) {
                obj.name = "UIMask";
                
                Camera.main.GetComponent<CameraConMainScript>().sceneShow(false);

                GameObject objB = GameObject.Find("WaitIcon");
                if (objB) {
                    objB.SetActive(false);
                }
            }

            GameObject objA = GameObject.Find("TitleSceneScript");
            if (objA) {
                objA.SendMessage("updateUI",SendMessageOptions.DontRequireReceiver);
            }

            m_act = 0;
            m_actTag = false;
            m_registerTag = 0;
        }

        if (m_act == 2 && m_loginTag != 0) {
            if (m_loginTag == 1) {
                updateUI();
            } else if (m_loginTag == -1) {
                GameObject o = GameObject.Find("TitleSceneScript");
                if (o) {
                    if (o.GetComponent<TitleSceneMainScript>().m_loginCantUI) {
                        o.GetComponent<TitleSceneMainScript>().m_loginCantUI.SetActive(true);
                    }
                    if (o.GetComponent<TitleSceneMainScript>().m_waitUI) { 
                        o.GetComponent<TitleSceneMainScript>().m_waitUI.SetActive(false);
                    }
                }
                return;
            } else if (m_loginTag == -100) {
                GameObject o = GameObject.Find("TitleSceneScript");
                if (o) {
                    if (o.GetComponent<TitleSceneMainScript>().m_loginStopUI) {
                        o.GetComponent<TitleSceneMainScript>().m_loginStopUI.SetActive(true);
                    }
                    if (o.GetComponent<TitleSceneMainScript>().m_waitUI) { 
                        o.GetComponent<TitleSceneMainScript>().m_waitUI.SetActive(false);
                    }
                }
                return;
            } else {
                showNote("Unable to connect to server. You cannot take adventures, but can use some offline content, e.g. editing your scene");
            }

            GameObject obj = GameObject.Find("UIMaskA");
            if (obj) {
                obj.name = "UIMask";

                Camera.main.GetComponent<CameraConMainScript>().sceneShow(false);

                GameObject.Find("WaitIcon").SetActive(false);
            }

            GameObject objA = GameObject.Find("TitleSceneScript");
            if (objA) {
                objA.SendMessage("updateUI",SendMessageOptions.DontRequireReceiver);
            }

            m_act = 0;
            m_actTag = false;
            m_loginTag = 0;
        }

        if (m_act == 3 && m_loadInfoTag != 0) {
            if (m_loadInfoTag == 1) {
                GameObject obj = GameObject.Find("UIMaskA");
                if (obj) {
                    obj.name = "UIMask";
                    
                    Camera.main.GetComponent<CameraConMainScript>().sceneShow(false);

                    GameObject.Find("WaitIcon").SetActive(false);

                    m_act = 0;
                    m_actTag = false;
                    m_loadInfoTag = 0;

                    loadMsgFromServer();
                    loadWorldMsgFromServer();
                }

                updateUI();
            } else {
                showNote("Unable to connect to server");

                m_act = 0;
                m_actTag = false;
                m_loadInfoTag = 0;
            }
        }

        if (m_act == 4 && m_updateUserinfoTag != 0 && m_uploadItemsTag != 0) {
            if (m_updateUserinfoTag == 1 && m_uploadItemsTag == 1) {
                test(null);
            }
            else {
                showNote("Unable to connect to server");
            }

            m_act = 0;
            m_actTag = false;
            m_updateUserinfoTag = 0;
            m_uploadItemsTag = 0;
            m_getCoinsTag = 0;
        }

        if (m_act == 5 && m_updateUserinfoTag != 0 && m_uploadItemsTag != 0 && m_getCoinsTag != 0) {
            if (m_updateUserinfoTag == 1 && m_uploadItemsTag == 1 && m_getCoinsTag == 1) {
                Debug.Log("m_" + m_updateUserinfoTag);
                test(null);
            }
            else {
                showNote("Unable to connect to server");
            }

            m_act = 0;
            m_actTag = false;
            m_updateUserinfoTag = 0;
            m_uploadItemsTag = 0;
            m_getCoinsTag = 0;
        }

        if (m_act == 6 && m_msgLoaded != 0) {
            if (m_msgLoaded == 1) {
                GameObject o = GameObject.Find("TitleSceneScript");
                if (o) {
                    o.GetComponent<TitleSceneMainScript>().m_msgButtonText.GetComponent<Text>().text = getStr("Messages") + " (" + m_msgList.Count + ")";
                }
            }

            m_act = 0;
            m_actTag = false;
            m_msgLoaded = 0;
        }
    }

    public void doSomeThings(GameObject c_obj, string c_str)
    {
    }
    
    public void showAd()
    {
      if (!Advertisement.isSupported)
         return;
      
      if (!Advertisement.isInitialized)
         return;
         
      if (Advertisement.isShowing)
         return;
         
        Time.timeScale = 0.0f;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(null,options);
    }

    public void showRewardAd(string c_id = null)
    {
      if (!Advertisement.isSupported)
         return;
      
      if (!Advertisement.isInitialized)
         return;
         
      if (Advertisement.isShowing)
         return;
         
        Time.timeScale = 0.0f;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Instance.m_curRewardAd = "rewardedVideo";
        
        if (c_id != null && c_id.Length > 0) {
            Instance.m_curRewardAd = c_id;
        }

        Advertisement.Show(m_curRewardAd,options);
    }

    static void HandleShowResult (ShowResult result)
    {
        Time.timeScale = 1.0f;
        switch (result)
        {
            case ShowResult.Finished:
                AutoMapShowScript.waitTime(10);

                if (Instance.m_curRewardAd != null && Instance.m_curRewardAd == "rewardedVideo") {
                    Instance.m_gemsCount += 5;
                    Instance.updateUI();
                    Instance.m_curRewardAd = null;

                    Instance.saveGemsToLoc();
                }

                Debug.Log ("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log ("The ad was skipped before reaching the end.");

                break;
            case ShowResult.Failed:
                Debug.Log ("The ad failed to be shown.");
                break;
        }
    }

    public void showAdmobad()
    {
        if (m_interstitial != null && m_interstitial.IsLoaded()) {
            m_interstitial.Show();
        }
    }

    private void showAMsg()
    {
        if (m_worldMsgList.Count <= 0) {
            return;
        }
        if (SceneManager.GetActiveScene().name != "TilteScene") {
            return;
        }

        Dictionary<string, string> aMsg = m_worldMsgList[m_worldMsgList.Count - 1];

        string mapid = string.Empty;
        string mapuserid = string.Empty;
        string str = string.Empty;
        string eventS = string.Empty;
        string time = string.Empty;
        string userid = string.Empty;
        aMsg.TryGetValue("userid",out userid);
        aMsg.TryGetValue("mapuserid",out mapuserid);
        aMsg.TryGetValue("event",out eventS);
        aMsg.TryGetValue("time",out time);
        aMsg.TryGetValue("str",out str);
    
        if (str != null && str.Length > 0) {
            #region TRANSLATE

            if (m_lng.m_curLen == "cn") {
                if (eventS == "enter") {
                    showMsg("[" + time + "] " + userid + getStr(" 进入了 ") + mapuserid + " 创建的场景");
                }
                if (eventS == "failed") {
                    showMsg("[" + time + "] " + userid + getStr(" 挑战 ") + mapuserid + " 创建的场景失败了");
                }
                if (eventS == "successful") {
                    showMsg("[" + time + "] " + userid + getStr(" 挑战 ") + mapuserid + " 创建的场景成功了");
                }
            }
            else {
                if (eventS == "enter") {
                    showMsg("[" + time + "] " + userid + getStr(" has entered the scene created by ") + mapuserid);
                }
                if (eventS == "failed") {
                    showMsg("[" + time + "] " + userid + getStr(" has failed in challenging the scene created by ") + mapuserid);
                }
                if (eventS == "successful") {
                    showMsg("[" + time + "] " + userid + getStr(" has succeeded in challenging the scene created by ") + mapuserid);
                }
            }
            #endregion
        }

        m_worldMsgList.Remove(aMsg);
        Invoke("showAMsg",5.0f);
    }
    
    public void showMsg(string c_str)
    {
        GameObject o = (GameObject)Resources.Load("UIBottomMsgBar");
        if (o) {
            o = (GameObject)Instantiate(o);
            GameObject objCanvasA = GameObject.Find("Canvas");
            if (objCanvasA == null) {
                objCanvasA = GameObject.Find("NewUIAndButton");
            }
            if (objCanvasA) {
                o.transform.parent = objCanvasA.transform;
                Instance.handleUI(o);

                o.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-40); 
                o.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width,40);

                GameObject objA = GameObject.Find("BottomMsgText");
                if (objA) {
                    objA.GetComponent<Text>().text = c_str;
                }

                MoveToScriptForUI to = o.AddComponent<MoveToScriptForUI>();
                to.m_dest = new Vector2(0,0);

                    // remove
                to = o.AddComponent<MoveToScriptForUI>();
                to.m_waitTime = 160;
                to.m_autoDelObj = true;
                to.m_dest = new Vector2(0,-40);
            }
        }
    }

    public void showSceneNote(string c_str)
    {
        if (m_lng == null) {
            m_lng = gameObject.AddComponent<LngScript>();
        }
        AutoMapShowScript mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
        if (mapInfo && mapInfo.m_sceneNote) {
            mapInfo.m_sceneNote.text = getStr(c_str);
        }
    }

    public void showNote(string c_str)
    {
        if (m_lng == null) {
            m_lng = gameObject.AddComponent<LngScript>();
        }
        if (m_noteObj) {
            if (m_noteObj.GetComponentInChildren<Text>().text == m_lng.getStr(c_str)) {
                return;
            }

            MoveToScriptForUI to = m_noteObj.AddComponent<MoveToScriptForUI>();
            to.m_waitTime = 160;
            to.m_autoDelObj = true;
            to.m_dest = new Vector2(0,-150);
            AutoHideUIScript m = m_noteObj.AddComponent<AutoHideUIScript>();
            m.setTime(0.1f,0);
            m.m_timer = 160;
            m.m_delWhenHide = true;
            m_noteObj = null;
        }

        GameObject obj = (GameObject)Resources.Load("UINoteLabelPre");
        if (obj) {
            obj = (GameObject)Instantiate(obj);
            m_noteObj = obj;

            GameObject objCanvasA = GameObject.Find("Canvas");
            if (objCanvasA == null) {
                objCanvasA = GameObject.Find("NewUIAndButton");
            }
            if (objCanvasA) {
                obj.transform.parent = objCanvasA.transform;
                Instance.handleUI(obj);

                obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-150);
                obj.GetComponent<RectTransform>().localScale = new Vector3(1.0f,1.0f,1.0f);

                obj.GetComponentInChildren<Text>().text = m_lng.getStr(c_str);

                AutoShowForUI ui = obj.AddComponent<AutoShowForUI>();
                ui.setTime(0.1f,1f,true);

                MoveToScriptForUI to = obj.AddComponent<MoveToScriptForUI>();
                to.m_dest = new Vector2(0,-257 - m_safeAreaT);

                    // remove
                to = obj.AddComponent<MoveToScriptForUI>();
                to.m_waitTime = 160;
                to.m_autoDelObj = true;
                to.m_dest = new Vector2(0,-150);

                AutoHideUIScript m = obj.AddComponent<AutoHideUIScript>();
                m.setTime(0.1f,0);
                m.m_timer = 160;
                m.m_delWhenHide = true;
            }
        }
    }
    
    public void showTextToObj(GameObject c_obj,string c_str,Color c_color,float c_height = 0,int c_type = 0,Vector2 c_speed = default(Vector2),int c_fontSize = 100)
    {    
        if (m_mainUI == null) {
            m_mainUI = GameObject.Find("UIInGame");
        }
        if (m_mainUI == null) {
            m_mainUI = GameObject.Find("GameCon");
        }
        if (m_mainUI == null || !m_mainUI.activeInHierarchy) {
            m_mainUI = GameObject.Find("GameRPGCon");
        }
        if (m_mainUI == null) {
            return;
        }

        GameObject o = (GameObject)Resources.Load("UIScreenLabel");
        o = (GameObject)Instantiate(o);
        o.transform.parent = m_mainUI.transform;
        handleUI(o);
        
        float rh = c_height;
        if (rh < 0) {        
            SpriteRenderer spriteRenderer = c_obj.GetComponent<SpriteRenderer>();
            if (spriteRenderer) {               
                rh = spriteRenderer.bounds.size.y;
            }
        }

        o.GetComponent<RectTransform>().anchoredPosition = new Vector2(gameXtoScreen1080(c_obj.transform.position.x),gameYtoScreen1080(c_obj.transform.position.y + rh));
        o.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

        AutoHideUIScript m = o.AddComponent<AutoHideUIScript>();
        m.m_delWhenHide = true;            
        if (c_type == 0) {
            m.m_speed = 0.02f;

            SimGroundForUIScript sim = o.AddComponent<SimGroundForUIScript>();
            if (c_speed.x != 0 || c_speed.y != 0) {
                sim.m_speed = c_speed;
            }
        }
        if (c_type == 1) {
            MoveToScriptForUI to = o.AddComponent<MoveToScriptForUI>();
            to.m_dest = new Vector2(gameXtoScreen1080(c_obj.transform.position.x),gameYtoScreen1080(c_obj.transform.position.y + rh) + 30);
        }

        o.GetComponent<Text>().text = c_str;

        Text objText = o.GetComponentInChildren<Text>();
        if (objText) {
            objText.color = c_color;
            objText.fontSize = c_fontSize;
        }
    }
    
    public string getStr(string c_str)
    {    
        if (m_lng == null) {
            m_lng = gameObject.AddComponent<LngScript>();
        }
        
        return m_lng.getStr(c_str);
    }  
    
    public void handleUI(GameObject c_obj)
    {
        if (m_lng == null) {
            m_lng = gameObject.AddComponent<LngScript>();
        }
        
        m_lng.handleUI(c_obj);
    } 

    public void getaStr(string c_str)
    {
        if (m_lng == null) {
            m_lng = gameObject.AddComponent<LngScript>();
        }
    }
        
    public void saveToLoc(PlayerScript c_playerInfo)
    {
        LitJson.JsonData obj = new LitJson.JsonData();

            // add coins
        m_coinsCount += m_sceneCoinsCount;
        m_gemsCount += m_sceneGemsCount;

        saveGemsToLoc();

        PlayerScript aPlayerInfo = c_playerInfo;
        if (aPlayerInfo == null) {
            aPlayerInfo = GameObject.Find("Player").GetComponent<PlayerScript>();
        }

        if (aPlayerInfo) {
            obj["hp"] = aPlayerInfo.m_hp;
            obj["mp"] = aPlayerInfo.m_mp;
            obj["level"] = aPlayerInfo.m_level;
            obj["levelPoints"] = aPlayerInfo.m_levelPoints;
            obj["skillPoints"] = aPlayerInfo.m_skillPoints;
            obj["hpPoints"] = aPlayerInfo.m_hpPoints;
            obj["mpPoints"] = aPlayerInfo.m_mpPoints;
            obj["atkPoints"] = aPlayerInfo.m_atkPoints;
            obj["atkSpeedPoints"] = aPlayerInfo.m_atkSpeedPoints;
            obj["defPoints"] = aPlayerInfo.m_defPoints;
            obj["exp"] = aPlayerInfo.m_exp;
            obj["work"] = aPlayerInfo.m_work;
            
            obj["itemB"] = aPlayerInfo.m_itemB;
            obj["itemF"] = aPlayerInfo.m_itemF;
            obj["itemH"] = aPlayerInfo.m_itemH;
            obj["itemHa"] = aPlayerInfo.m_itemHa;
            obj["itemHb"] = aPlayerInfo.m_itemHb;
            obj["itemSword"] = aPlayerInfo.m_itemSword;
            obj["itemShield"] = aPlayerInfo.m_itemShield;
            obj["itemGun"] = aPlayerInfo.m_itemGun;
            obj["itemLeftGun"] = aPlayerInfo.m_itemLeftGun;
            obj["useLeftGun"] = aPlayerInfo.m_useLeftGun;
        }

        if (m_sceneItemList.Count > 0) {
            LitJson.JsonData items = new LitJson.JsonData();

            foreach(System.Collections.Generic.Dictionary<string, string> item in m_sceneItemList) {
                items.Add(itemToLoc(item));
            }
            
            obj["bag"] = items;
        }

        if (m_itemList.Count > 0) {
            LitJson.JsonData items = new LitJson.JsonData();

            foreach(System.Collections.Generic.Dictionary<string, string> item in m_itemList) {
                items.Add(itemToLoc(item));
            }
            
            obj["items"] = items;
        }

        if (aPlayerInfo) {
            Debug.Log("save :" + aPlayerInfo.m_work + " " + obj.ToJson());
            PlayerPrefs.SetString(aPlayerInfo.m_work,obj.ToJson());
        } else {
            Debug.Log("save player:" + obj.ToJson());
            PlayerPrefs.SetString("player",obj.ToJson());
        }

        UIToolBarScript toolBar = null;
        if (toolBar == null) {
            GameObject itemMenuObj = GameObject.Find("UIItemMenu");
            if (itemMenuObj) {
                toolBar = itemMenuObj.GetComponent<UIToolBarScript>();
            }

            if (toolBar) {
                toolBar.Relist(true);
            }
        }
        
        PlayerPrefs.Save();
    }
        
    /// <summary>
    /// A bag or item-list entry as the local save keeps it.
    /// </summary>
    public LitJson.JsonData itemToLoc(System.Collections.Generic.Dictionary<string, string> item)
    {
        LitJson.JsonData itemInfo = new LitJson.JsonData();

        itemInfo["lid"] = item["itemid"];
        itemInfo["durability"] = float.Parse(item["durability"]);
        itemInfo["count"] = int.Parse(item["count"]);
        itemInfo["sceneLid"] = item["sceneLid"];
        itemInfo["type"] = item["type"];
        itemInfo["itemcategory"] = item["itemcategory"];
        itemInfo["itemtype"] = item["itemtype"];
        return itemInfo;
    }

    public void loadFromLoc(PlayerScript c_playerInfo)
    {
        loadGemsFormLoc();

        string workKey = "soldier";
        if (c_playerInfo) {
            workKey = c_playerInfo.m_work;
        }

        string saveData = PlayerPrefs.GetString(workKey);

        Debug.Log("load loc data :" + saveData);

        if (saveData != null && saveData.Length > 0) {
            LitJson.JsonData obj = LitJson.JsonMapper.ToObject(saveData);
            if (obj != null) {

                if (m_itemList != null) {
                    m_itemList.Clear();
                }
                if (m_sceneItemList != null) {
                    m_sceneItemList.Clear();
                }

                if (c_playerInfo) {
                    c_playerInfo.m_hp = (float)obj["hp"];
                    if (c_playerInfo.m_hp <= 0) {
                        c_playerInfo.m_hp = c_playerInfo.m_hpMax;
                    }
                    c_playerInfo.m_mp = (float)obj["mp"];
                    if (c_playerInfo.m_mp < 0) {
                        c_playerInfo.m_mp = c_playerInfo.m_mpMax;
                    }
                    c_playerInfo.m_level = (int)obj["level"];                        
                    if (obj.Contains("levelPoints") && obj["levelPoints"] != null) {
                        c_playerInfo.m_levelPoints = (int)obj["levelPoints"];
                    }
                    if (obj.Contains("skillPoints") && obj["skillPoints"] != null) {
                        c_playerInfo.m_skillPoints = (int)obj["skillPoints"];
                    }
                    if (obj.Contains("hpPoints") && obj["hpPoints"] != null) {
                        c_playerInfo.m_hpPoints = (int)obj["hpPoints"];
                    }
                    if (obj.Contains("mpPoints") && obj["mpPoints"] != null) {
                        c_playerInfo.m_mpPoints = (int)obj["mpPoints"];
                    }
                    if (obj.Contains("atkPoints") && obj["atkPoints"] != null) {
                        c_playerInfo.m_atkPoints = (int)obj["atkPoints"];
                    }
                    if (obj.Contains("atkSpeedPoints") && obj["atkSpeedPoints"] != null) {
                        c_playerInfo.m_atkSpeedPoints = (int)obj["atkSpeedPoints"];
                    }
                    if (obj.Contains("defPoints") && obj["defPoints"] != null) {
                        c_playerInfo.m_defPoints = (int)obj["defPoints"];
                    }
                    c_playerInfo.m_exp = (long)obj["exp"];
                    c_playerInfo.m_work = (string)obj["work"];

                    c_playerInfo.m_itemB = (string)obj["itemB"];
                    c_playerInfo.m_itemF = (string)obj["itemF"];
                    c_playerInfo.m_itemH = (string)obj["itemH"];
                    c_playerInfo.m_itemHa = (string)obj["itemHa"];
                    c_playerInfo.m_itemHb = (string)obj["itemHb"];
                    c_playerInfo.m_itemSword = (string)obj["itemSword"];
                    c_playerInfo.m_itemShield = (string)obj["itemShield"];
                    c_playerInfo.m_itemGun = (string)obj["itemGun"];

                    if (obj.Contains("useLeftGun") && obj["useLeftGun"] != null) {
                        c_playerInfo.m_useLeftGun = (bool)obj["useLeftGun"];
                    }
                    if (obj.Contains("itemLeftGun") && obj["itemLeftGun"] != null) {
                        c_playerInfo.m_itemLeftGun = (string)obj["itemLeftGun"];
                    }

                    if (c_playerInfo.m_gun == null && Instance.m_gameMode >= 1) {
                        GameObject objB = m_rm.makeObjectByLid(c_playerInfo.m_itemGun);
                        if (objB) {
                            c_playerInfo.setupItem(objB);
                            Debug.Log("setup gun" + c_playerInfo.m_itemGun);
                        }
                        else {
                            objB = m_rm.makeObjectByLid("GunA");
                            if (objB) {
                                c_playerInfo.setupItem(objB);
                                Debug.Log("setup gun def GunA");
                            }
                        }
                    }
                }

                if (obj.Contains("coins") && obj["coins"] != null) {
                    Instance.m_coinsCount += (int)obj["coins"];
                }
                

                if (obj.Contains("bag") && obj["bag"] != null) {
                    LitJson.JsonData bag = obj["bag"];
                    if (bag != null) {
                        for (int i = 0; i < bag.Count; i ++) {
                            LitJson.JsonData itemInfo = bag[i];
                            if (itemInfo.Contains("lid") && itemInfo["lid"] != null) {
                                System.Collections.Generic.Dictionary<string, string> item = new System.Collections.Generic.Dictionary<string, string>();

                                item.Add("itemid",itemInfo["lid"].ToString());
                                item.Add("type", itemInfo["type"].ToString());
                                item.Add("sceneLid", itemInfo["sceneLid"].ToString());
                                item.Add("durability",itemInfo["durability"].ToString());
                                item.Add("count",itemInfo["count"].ToString());

                                if (itemInfo.Contains("itemcategory") && itemInfo["itemcategory"] != null) {
                                    item.Add("itemcategory", itemInfo["itemcategory"].ToString());
                                }
                                else {
                                    item.Add("itemcategory","equip");
                                }
                                if (itemInfo.Contains("itemtype") && itemInfo["itemtype"] != null) {
                                    item.Add("itemtype", itemInfo["itemtype"].ToString());
                                }
                                else {
                                    item.Add("itemtype",string.Empty);
                                }

                                item.Add("saved","no");

                                if (m_sceneItemList == null) {
                                    m_sceneItemList = new List<System.Collections.Generic.Dictionary<string, string>>();
                                }

                                m_sceneItemList.Add(item);

                            }
                        }
                    }

                }

                if (obj.Contains("items") && obj["items"] != null) {
                    LitJson.JsonData bag = obj["items"];
                    if (bag != null) {
                        for (int i = 0; i < bag.Count; i ++) {
                            LitJson.JsonData itemInfo = bag[i];
                            if (itemInfo.Contains("lid") && itemInfo["lid"] != null) {
                                System.Collections.Generic.Dictionary<string, string> item = new System.Collections.Generic.Dictionary<string, string>();

                                item.Add("itemid",itemInfo["lid"].ToString());
                                item.Add("type", itemInfo["type"].ToString());
                                item.Add("sceneLid", itemInfo["sceneLid"].ToString());
                                item.Add("durability",itemInfo["durability"].ToString());
                                item.Add("count",itemInfo["count"].ToString());

                                if (itemInfo.Contains("itemcategory") && itemInfo["itemcategory"] != null) {
                                    item.Add("itemcategory", itemInfo["itemcategory"].ToString());
                                }
                                else {
                                    item.Add("itemcategory","equip");
                                }
                                if (itemInfo.Contains("itemtype") && itemInfo["itemtype"] != null) {
                                    item.Add("itemtype", itemInfo["itemtype"].ToString());
                                }
                                else {
                                    item.Add("itemtype",string.Empty);
                                }

                                item.Add("saved","no");

                                if (m_itemList == null) {
                                    m_itemList = new List<System.Collections.Generic.Dictionary<string, string>>();
                                }

                                m_itemList.Add(item);
                            }
                        }
                    }
                }
            }
        }

        if (c_playerInfo != null) {
            if (Instance.m_gameMode >= 1 && c_playerInfo.m_itemSword != null && c_playerInfo.m_itemSword.Length > 0) {
                c_playerInfo.setupItem(null,c_playerInfo.m_itemSword);
                Debug.Log("setup sword" + c_playerInfo.m_itemGun);
            }
        }

        updateUI();
    }

    public string isCanAddItem(string c_lid,int c_size = 12,string c_itemcategory = null,string c_itemtype = null,string c_type = null,long c_count = 1,
        bool c_sceneItem = true,List<System.Collections.Generic.Dictionary<string, string>> c_list = null)
    {
        string itemcategory = c_itemcategory;
        string itemtype = c_itemtype;
        string type = c_type;

        GameObject mapInfo = GameObject.Find("MapEditor");
        if (mapInfo) {
            ResManagerScript listManager = mapInfo.GetComponent<ResManagerScript>();
            LitJson.JsonData info = listManager.getJson(listManager.getIndexByLid(c_lid),"rewardInfo");
            if (info != null) {
                if (itemcategory == null) {
                    itemcategory = info["category"].ToString();
                }
                if (itemtype == null) {
                    itemtype = info["type"].ToString();
                }
                if (type == null) {
                    type = info["mt"].ToString();
                }
            }
            else {
                GameObject obj = mapInfo.GetComponent<AutoMapShowScript>().getOrAddResByLid(c_lid);
                if (obj) {
                    RewardCommonScript RCCom = obj.GetComponent<RewardCommonScript>();
                    if (RCCom) {
                        itemcategory = RCCom.m_category;   
                        itemtype = RCCom.m_type;     
                        type = RCCom.m_t;               
                    }
                }
            }
        }

        if (m_itemList == null) {
            m_itemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }
        if (m_sceneItemList == null) {
            m_sceneItemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }

        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }
        if (c_list != null) {
            list = c_list;
        }

        System.Collections.Generic.Dictionary<string, string> item = null;

        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];

            string itemid = string.Empty;
            obj.TryGetValue("itemid",out itemid);
            if (itemid == c_lid) {
                item = obj;
                break;
            }
        }

        bool isNew = false;

        if (item != null) { // had added
            if (type == "simple" || type == "s") {
                return null;
            } else  if (type == "m") {
                string tmpS = string.Empty;
                item.TryGetValue("count",out tmpS);
                long count = 0;
                if (tmpS != null && tmpS.Length > 0) {
                    count = long.Parse(tmpS);
                }
                if (count < 10) {
                    return null;
                }
            }
        }

        if (c_sceneItem && list.Count >= c_size) {
            return getStr("Your bag is full");
        }

        return null;
    }

    public string addItem(string c_lid,string c_itemcategory = null,string c_itemtype = null,string c_type = null,long c_count = 1,
        bool c_sceneItem = true,List<System.Collections.Generic.Dictionary<string, string>> c_list = null)
    {
        if (c_lid == null || c_lid.Length <= 0) {
            return null;
        }

        string itemcategory = c_itemcategory;
        string itemtype = c_itemtype;
        string type = c_type;
        float durability = -1;
        long itemCountT = c_count;
        long count = 0;

        GameObject mapInfo = GameObject.Find("MapEditor");
        if (mapInfo) {
            ResManagerScript listManager = mapInfo.GetComponent<ResManagerScript>();
            durability = listManager.getFloat(listManager.getIndexByLid(c_lid),"durability");
            LitJson.JsonData info = listManager.getJson(listManager.getIndexByLid(c_lid),"rewardInfo");
            if (info != null) {
                if (itemcategory == null) {
                    itemcategory = info["category"].ToString();
                }
                if (itemtype == null) {
                    itemtype = info["type"].ToString();
                }
                if (type == null) {
                    type = info["mt"].ToString();
                }
            }
            else {
                GameObject obj = mapInfo.GetComponent<AutoMapShowScript>().getOrAddResByLid(c_lid);
                if (obj) {
                    RewardCommonScript RCCom = obj.GetComponent<RewardCommonScript>();
                    if (RCCom) {
                        itemcategory = RCCom.m_category;   
                        itemtype = RCCom.m_type;     
                        type = RCCom.m_t;     
                        durability = RCCom.m_durability;          
                    }
                }
            }
        }

        if (m_userPhotonServer) {
            saveAItemToPhoton(c_lid,c_itemcategory,c_itemtype,c_type,c_count);
        }

        if (m_itemList == null) {
            m_itemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }
        if (m_sceneItemList == null) {
            m_sceneItemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }

        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }
        if (c_list != null) {
            list = c_list;
        }

        System.Collections.Generic.Dictionary<string, string> item = null;

        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];

            string itemid = string.Empty;
            obj.TryGetValue("itemid",out itemid);
            if (itemid == c_lid) {
                if (type == "s" || type == "simple") {
                    return obj["sceneLid"].ToString();
                }
                else  if (type == "m") {
                    string tmpS = string.Empty;
                    obj.TryGetValue("count",out tmpS);
                    count = 0;
                    if (tmpS != null && tmpS.Length > 0) {
                        count = long.Parse(tmpS);
                    }
                    if (count + itemCountT > 10) {
                        itemCountT -= 10 - count;
                        count = 10;

                            // set count
                        obj.Remove("count");
                        obj.Add("count",count.ToString());

                        obj.Remove("saved");
                        obj.Add("saved","no");
                    } else {
                        count += itemCountT;
                        itemCountT = 0;

                        obj.Remove("count");
                        obj.Add("count",count.ToString());

                        obj.Remove("saved");
                        obj.Add("saved","no");

                        return obj["sceneLid"].ToString();
                    }
                }
            }
        }

        if (c_sceneItem && list.Count >= 12) {
            return null;
        }

        int indexT = 0;
        while (itemCountT > 0 && indexT ++ < 100) {
            item = new System.Collections.Generic.Dictionary<string, string>();
            item.Add("itemid",c_lid);
            item.Add("type",type);

            string sceneItemIDS = PlayerPrefs.GetString("sceneItemID");
            long sceneItemID = 0;

            if (sceneItemIDS != null && sceneItemIDS.Length > 0) {
                sceneItemID = long.Parse(sceneItemIDS);
            }

            sceneItemID ++;
            item.Add("sceneLid",sceneItemID.ToString());
            PlayerPrefs.SetString("sceneItemID",sceneItemID.ToString());

            item.Add("durability",durability.ToString());
            item.Add("itemcategory",itemcategory);
            item.Add("itemtype",itemtype);
            item.Add("saved","no");

            if (itemCountT > 10) {
                item.Add("count","10");
                itemCountT -= 10;
            } else {
                item.Add("count",itemCountT.ToString());
                itemCountT = 0;
            }

            list.Add(item);

            if (itemCountT <= 0) {
                return item["sceneLid"].ToString();
            }
        }
        return null;
    }

    // return true for used
    public bool useItemBySceneLid(string c_lid,int c_value,bool c_sceneItem = false)
    {
        if (c_lid == null || c_lid.Length <= 0) {
            return false;
        }

        if (m_sceneItemList == null) {
            m_sceneItemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }

        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }
        System.Collections.Generic.Dictionary<string, string> item = null;
        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];

            string sceneLid = string.Empty;
            obj.TryGetValue("sceneLid",out sceneLid);

            if (sceneLid == c_lid) {
                string tmpS = string.Empty;
                obj.TryGetValue("durability",out tmpS);
                float durability = 0;
                if (tmpS != null && tmpS.Length > 0) {
                    durability = float.Parse(tmpS);
                }
                if (durability > c_value) {
                    durability -= c_value;

                    obj.Remove("durability");
                    obj.Add("durability",durability.ToString());

                    obj.Remove("saved");
                    obj.Add("saved","no");

                    return false;
                } else {
                    list.Remove(obj);

                    return true;
                }
            }
        }

        return true;
    }

    public System.Collections.Generic.Dictionary<string, string> getItemInfoByLid(string c_lid,bool c_sceneItem = true)
    {
        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }

        if (list == null) {
            return null;
        }
        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];

            string itemid = string.Empty;
            obj.TryGetValue("itemid",out itemid);
            if (itemid == c_lid) {
                return obj;
            }
        }

        return null;
    }

    public System.Collections.Generic.Dictionary<string, string> getItemInfoBySceneLid(string c_lid,bool c_sceneItem = false)
    {
        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }

        if (list == null) {
            return null;
        }
        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];

            string sceneLid = string.Empty;
            obj.TryGetValue("sceneLid",out sceneLid);
            if (sceneLid == c_lid) {
                return obj;
            }
        }

        return null;
    }

    public GameObject getItemObjBySceneLid(string c_lid,bool c_sceneItem = false)
    {
        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }

        if (list == null) {
            return null;
        }
        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];

            string sceneLid = string.Empty;
            obj.TryGetValue("sceneLid",out sceneLid);
            if (sceneLid == c_lid) {

                GameObject resObj = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().getOrAddResByLid(obj["itemid"].ToString());
                if (resObj) {
                    ItemCommonScript itemCom = resObj.GetComponent<ItemCommonScript>();
                    if (itemCom) {
                        itemCom.m_durability = float.Parse(obj["durability"]);
                    }

                    DrawableItemScript drawableItem = resObj.GetComponent<DrawableItemScript>();
                    if (drawableItem) {
                        drawableItem.m_itemLid = obj["sceneLid"].ToString();
                    }

                    return resObj;
                }
            }
        }

        return null;
    }

    public int getItemIndexBySceneLid(string c_lid,bool c_sceneItem = false)
    {
        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;

        if (c_sceneItem) {
            list = m_sceneItemList;
        }

        if (list == null) {
            return -1;
        }
        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];

            string sceneLid = string.Empty;
            obj.TryGetValue("sceneLid",out sceneLid);
            if (sceneLid == c_lid) {
                return j;
            }
        }

        return -1;
    }

    // c_count means item count
    public void removeItem(string c_lid,int c_count,bool c_sceneItem = true,List<System.Collections.Generic.Dictionary<string, string>> c_list = null)
    {
        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }
        if (c_list != null) {
            list = c_list;
        }

        if (list == null) {
            return;
        }

        long count = c_count;
        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];
            string itemid = string.Empty;
            obj.TryGetValue("itemid",out itemid);
            if (itemid == c_lid) {
                string tmpS = string.Empty;
                obj.TryGetValue("count",out tmpS);
                long objCount = 0;
                if (tmpS != null && tmpS.Length > 0) {
                    objCount = long.Parse(tmpS);
                }
                if (count >= objCount) {
                    count -= objCount;
                    list.Remove(obj);
                    j --;
                } else {
                    objCount -= count;
                    // set count
                    obj.Remove("count");
                    obj.Add("count",objCount.ToString());

                    return;
                }
            }
        }
    }

    public void saveSceneItemToBag()
    {
        List<System.Collections.Generic.Dictionary<string, string>> list = m_sceneItemList;

        if (list == null) {
            return;
        }

        for (int j = 0; j < list.Count; j ++) {
            System.Collections.Generic.Dictionary<string, string> obj = list[j];
            
            addItem(obj["itemid"],obj["itemcategory"],obj["itemtype"],obj["type"],long.Parse(obj["count"]),false);
        }
    }


    // Load from server
    public void loadFromServer()
    {
        if (m_itemList == null) {
            m_itemList = new List<System.Collections.Generic.Dictionary<string, string>>();
        }

        m_act = 3;
        m_actTag = true;

        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("items").WhereEqualTo("userid", m_curUserID);
        query.FindAsync().ContinueWith(t =>
        {
            if (!t.IsFaulted) {
                foreach (LeanCloud.AVObject obj in t.Result) {
                    LeanCloud.AVObject item = obj;
                    if (item.Get<string>("itemid") == "coins") {          
                        m_coinsCount = item.Get<long>("count");
                        Debug.Log("get coins " + item.Get<string>("itemid"));
                    }
                    else {                
                        System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
                        dict.Add("itemid",item.Get<string>("itemid"));
                        
                        string nameS = string.Empty;
                        item.TryGetValue<string>("name",out nameS);
                        if (nameS == null) {
                            nameS = string.Empty;
                        }

                        string itemCategory = string.Empty;
                        item.TryGetValue<string>("itemCategory",out itemCategory);
                        if (itemCategory == null) {
                            itemCategory = "other";
                        }
                        dict.Add("itemcategory",itemCategory);

                        item.TryGetValue<string>("itemType",out itemCategory);
                        if (itemCategory == null) {
                            if (nameS.Length > 3 && nameS.Substring(0,3) == "map") {
                                itemCategory = "sys";
                            }
                            else {
                                itemCategory = "drawing";
                            }
                        }
                        dict.Add("itemtype",itemCategory);
                        dict.Add("type",item.Get<string>("type"));
                        dict.Add("saved","yes");                 
                        long count = item.Get<long>("count");
                        dict.Add("count",count.ToString());

                        m_itemList.Add(dict);
                    }
                }        

                getBagsCount();
            } else {
                m_loadInfoTag = -1;
            }
        });
    }

    public void updateUserInfo()
    {
        m_updateUserinfoTag = 0;

        if (LeanCloud.AVUser.CurrentUser != null) {
            m_updateUserinfoTag = 0;

            LeanCloud.AVUser.CurrentUser["gems"] = m_gemsCount;
            LeanCloud.AVUser.CurrentUser["score"] = m_scoreCount;
   
            LeanCloud.AVUser.CurrentUser.SaveAsync().ContinueWith(t1 =>
            {
                if (!t1.IsFaulted)
                {
                    Debug.Log("updateUserInfo");
                    m_updateUserinfoTag = 1;
                }
                else
                {
                    Debug.Log("updateUserInfo error: " + t1.Exception.Message.ToString());
                    m_updateUserinfoTag = -1;
                }
            });
        }
    }

    public void loadMsgFromServer()
    {
        m_msgList = new List<System.Collections.Generic.Dictionary<string, string>>();

        m_act = 6;
        m_actTag = true;

        m_msgLoaded = 0;
        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("MsgList").OrderByDescending("createdAt").WhereEqualTo("mapuserid",m_curUserID);
        query.FindAsync().ContinueWith(t =>
        {
            if (!t.IsFaulted) {
                foreach (LeanCloud.AVObject obj in t.Result) {
                    LeanCloud.AVObject item = obj;

                    System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
                    dict.Add("mapid",item.Get<string>("mapid"));
                    dict.Add("mapuserid",item.Get<string>("mapuserid"));
                    dict.Add("userid",item.Get<string>("userid"));
                    dict.Add("username",item.Get<string>("username"));
                    dict.Add("type",item.Get<string>("type"));

                    string eventS = string.Empty;
                    item.TryGetValue<string>("event",out eventS);
                    if (eventS != null && eventS.Length > 0) {
                        dict.Add("event",eventS);
                    }
                    else {
                        dict.Add("event",string.Empty);
                    }

                    dict.Add("str",item.Get<string>("str"));
                    dict.Add("time",item.CreatedAt.ToString());

                    m_msgList.Add(dict);
                }        

                m_msgLoaded = 1;
            } else {
                m_msgLoaded = -1;
            }
        });
    }

    public void loadWorldMsgFromServer()
    {
        m_worldMsgList = new List<System.Collections.Generic.Dictionary<string, string>>();
        m_worldMsgLoaded = false;
        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("MsgList").WhereEqualTo("type","msg").OrderByDescending("createdAt");

        query.Limit(30);
        query.FindAsync().ContinueWith(t =>
        {
            if (!t.IsFaulted) {
                foreach (LeanCloud.AVObject obj in t.Result) {
                    LeanCloud.AVObject item = obj;

                    System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
                    dict.Add("mapid",item.Get<string>("mapid"));
                    dict.Add("mapuserid",item.Get<string>("mapuserid"));
                    dict.Add("userid",item.Get<string>("userid"));
                    dict.Add("username",item.Get<string>("username"));
                    dict.Add("type",item.Get<string>("type"));

                    string eventS = string.Empty;
                    item.TryGetValue<string>("event",out eventS);
                    if (eventS != null && eventS.Length > 0) {
                        dict.Add("event",eventS);
                    }
                    else {
                        dict.Add("event",string.Empty);
                    }

                    dict.Add("str",item.Get<string>("str"));
                    dict.Add("time",item.CreatedAt.ToString());

                    if (eventS != null && eventS.Length > 0) {
                        m_worldMsgList.Add(dict);
                    }
                }     
                
                m_worldMsgLoaded = true;
            }
        });
    }

    public void setUserValue(string c_userid,string c_key,long c_value)
    {
        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("PlayerInfo").WhereEqualTo("userid",c_userid).WhereEqualTo("key",c_key);
        query.FindAsync().ContinueWith(infor =>
        {
            int added = 0;
            LeanCloud.AVObject infoItem = null;

            if (!infor.IsFaulted) {
                foreach (LeanCloud.AVObject info in infor.Result) {
                    infoItem = info;
                    added = 1;
                    break;
                }
            }
            if (infoItem == null) {
                infoItem = new LeanCloud.AVObject("PlayerInfo");
                infoItem["userid"] = c_userid;
                infoItem["key"] = c_key;
                infoItem["value"] = c_value;
            }

            infoItem["value"] = c_value;

            infoItem.SaveAsync().ContinueWith(infot1 =>
            {
                if (!infot1.IsFaulted)
                {
                    Debug.Log("player info saved");
                }
                else
                {
                    Debug.Log("player info saved error: " + infot1.Exception.Message.ToString());
                }
            });
        });
    }

    public void updateUserValue(string c_userid,string c_key,long c_value)
    {
        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("PlayerInfo").WhereEqualTo("userid",c_userid).WhereEqualTo("key",c_key);
        query.FindAsync().ContinueWith(infor =>
        {
            int added = 0;
            LeanCloud.AVObject infoItem = null;

            if (!infor.IsFaulted) {
                foreach (LeanCloud.AVObject info in infor.Result) {
                    infoItem = info;
                    added = 1;
                    break;
                }
            }
            
            if (infoItem == null) {
                infoItem = new LeanCloud.AVObject("PlayerInfo");
                infoItem["userid"] = c_userid;
                infoItem["key"] = c_key;
                infoItem["value"] = c_value;
            } else {
                infoItem["value"] = infoItem.Get<long>("value") + c_value;
            }

            infoItem.SaveAsync().ContinueWith(infot1 =>
            {
                if (!infot1.IsFaulted)
                {
                    Debug.Log("player info saved");
                }
                else
                {
                    Debug.Log("player info saved error: " + infot1.Exception.Message.ToString());
                }
            });
        });
    }
    
    public void saveToServer()
    {
        updateUserInfo();

        m_uploadItemsTag = 0;

        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("items").WhereEqualTo("itemid", "coins").WhereEqualTo("userid", m_curUserID);

        query.FindAsync().ContinueWith(r => {
            int added = 0;
            if (!r.IsFaulted) {
                foreach (LeanCloud.AVObject obj in r.Result) {
                    LeanCloud.AVObject item = obj;
                    item["itemCategory"] = "money";
                    item["itemType"] = "coins";
                    item["count"] = m_coinsCount;

                    item.SaveAsync();

                    added = 1;
                }
            }
            if (added == 0) {
                LeanCloud.AVObject gameItem = new LeanCloud.AVObject("items");
                gameItem["userid"] = m_curUserID;
                gameItem["itemid"] = "coins";
                gameItem["itemCategory"] = "money";
                gameItem["itemType"] = "coins";
                gameItem["type"] = "s";
                gameItem["count"] = m_coinsCount;

                gameItem.SaveAsync().ContinueWith(t1 =>
                {
                    if (!t1.IsFaulted)
                    {
                        Debug.Log("added coins" + added);
                    }
                    else
                    {
                        Debug.Log("error: " + t1.Exception.Message.ToString());
                        m_uploadItemsTag = -1;
                    }
                });
            }
        });

        m_uploadItemsTag = 0;
        m_actTag = true;
        saveAItemToServer();
    }

    public long getItemCount(string c_id,bool c_sceneItem = true)
    {
        List<System.Collections.Generic.Dictionary<string, string>> list = m_itemList;
        if (c_sceneItem) {
            list = m_sceneItemList;
        }

        if (list == null) {
            return 0;
        }

        int count = 0;
        foreach (System.Collections.Generic.Dictionary<string, string> dict in list) {
            string itemid = string.Empty;
            dict.TryGetValue("itemid",out itemid);
            if (itemid == c_id) {
                System.Collections.Generic.Dictionary<string, string> item = dict;

                string itemType = string.Empty;
                item.TryGetValue("type",out itemType);
                if (itemType == "simple") {
                    return 1;
                }

                string tmpS = string.Empty;
                item.TryGetValue("count",out tmpS);

                long itemCount = 0;
                if (tmpS.Length > 0) {
                    count += int.Parse(tmpS);
                }
            }
        }

        return count;
    }

    public void saveAItemToServer()
    {
        if (m_itemList == null) {
            Debug.Log("saved to server");
            m_uploadItemsTag = 1;
            return;
        }
        if (m_itemList.Count <= 0) {
            Debug.Log("saved to server");
            m_uploadItemsTag = 1;
            return;
        }

        System.Collections.Generic.Dictionary<string, string> dict = null;

        foreach (System.Collections.Generic.Dictionary<string, string> dictT in m_itemList) {
            string tmpS = string.Empty;
            dictT.TryGetValue("saved",out tmpS);
            if (tmpS != "yes") {
                dict = dictT;
                break;
            }
        }

        if (dict  == null) {
            Debug.Log("saved to server");
            m_uploadItemsTag = 1;
            return;
        }

        string itemid = string.Empty;
        string itemcategory = string.Empty;
        string itemtype = string.Empty;
        string itemcount = "0";
        string type = string.Empty;

        dict.TryGetValue("itemid",out itemid);
        dict.TryGetValue("itemcategory",out itemcategory);
        dict.TryGetValue("itemtype",out itemtype);
        dict.TryGetValue("count",out itemcount);
        dict.TryGetValue("type",out type);
        
        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("items").WhereEqualTo("itemid", itemid).WhereEqualTo("userid", m_curUserID);

        query.FindAsync().ContinueWith(r => {
            int added = 0;
            if (!r.IsFaulted) {
                foreach (LeanCloud.AVObject obj in r.Result) {
                    LeanCloud.AVObject item = obj;
                    item["itemCategory"] = itemcategory;
                    item["itemType"] = itemtype;
                    item["count"] = long.Parse(itemcount);
                    item.SaveAsync().ContinueWith(t1 =>
                    {
                        if (!t1.IsFaulted)
                        {
                            Debug.Log("updated " + added);
                            dict.Remove("saved");
                            dict.Add("saved","yes");
                            saveAItemToServer();
                        }
                        else
                        {
                            Debug.Log("error: " + t1.Exception.Message.ToString());
                            m_uploadItemsTag = -1;
                        }
                    });

                    added = 1;
                }
            }

            if (added == 0) {
                LeanCloud.AVObject gameItem = new LeanCloud.AVObject("items");

                gameItem["userid"] = m_curUserID;
                gameItem["itemid"] = itemid;
                gameItem["itemCategory"] = itemcategory;
                gameItem["itemType"] = itemtype;
                gameItem["type"] = type;
                gameItem["count"] = long.Parse(itemcount);
                                
                LeanCloud.AVACL acl = new LeanCloud.AVACL();
                acl.PublicReadAccess = true;
                acl.SetWriteAccess(LeanCloud.AVUser.CurrentUser, true);
                gameItem.ACL = acl;

                gameItem.SaveAsync().ContinueWith(t1 =>
                {
                    if (!t1.IsFaulted)
                    {
                        Debug.Log("added " + added);
                        dict.Remove("saved");
                        dict.Add("saved","yes");
                        saveAItemToServer();
                    }
                    else
                    {
                        Debug.Log("error: " + t1.Exception.Message.ToString());
                        m_uploadItemsTag = -1;
                    }
                });
            }
        });
    }
    
    public void onPushMsg(string c_msg,string c_userid)
    {
        var push = new LeanCloud.AVPush();
        push.Alert = c_msg;
        push.Query = new LeanCloud.AVQuery<LeanCloud.AVInstallation>().WhereEqualTo("mobileUser", c_userid);
        Task pushTask = push.SendAsync();


        Task t = pushTask.ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("pushed");
            }
            else
            {
                Debug.Log("push error: " + t1.Exception.Message.ToString());
            }
        });        
    }

    public void getCoinsFrom(string c_otherUser,float c_rate)
    {
        AutoMapShowScript mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();

        RewardReportScript m_rrScript = mapInfo.m_testModeSucceedUI.GetComponent<RewardReportScript>();
        CameraConMainScript m_cameraCon = Camera.main.GetComponent<CameraConMainScript>();

        m_getCoinsTag = 0;

        var query = new LeanCloud.AVQuery<LeanCloud.AVObject>("items").WhereEqualTo("itemid","coins").WhereEqualTo("userid", c_otherUser);

        query.FindAsync().ContinueWith(r =>
        {
            int added = 0;
            long takeAway = 0;

            if (!r.IsFaulted) {
                foreach (LeanCloud.AVObject obj in r.Result) {
                    LeanCloud.AVObject item = obj;
                    long count = item.Get<long>("count");

                    takeAway = (long)((double)count * (double)c_rate);

                    if (count > 0 && takeAway < 1) {
                        takeAway = 1;
                    }

                    mapInfo.sendMsgToThisPlayer(m_username + " has found your treasure chest, and taken away " + takeAway + " of your gold coins","msg","successful",true);

                    item["count"] = count - takeAway;

                    m_coinsCount += takeAway;
                    m_sceneCoinsCount += takeAway;

                    item.SaveAsync().ContinueWith(t1 =>
                    {
                        if (!t1.IsFaulted)
                        {
                            saveToServer();

                            if (mapInfo) {
                                if (mapInfo.m_mode == 3) {
                                    m_act = 5;
                                    m_actTag = true;
                                }
                                else {
                                    
                                    m_act = 5;
                                    m_actTag = true;
                                }
                            }

                            m_getCoinsTag = 1;
                        } else {
                            m_getCoinsTag = -1;
                        }
                    });

                    added = 1;

                    break;
                }
            }

            if (added == 0) { 
                takeAway = 1;

                mapInfo.sendMsgToThisPlayer(m_username + " has found your treasure chest, and taken away " + takeAway + " of your gold coins","msg","successful",true);

                m_coinsCount += takeAway;
                m_sceneCoinsCount += takeAway;

                saveToServer();

                if (mapInfo) {
                    if (mapInfo.m_mode == 3) {
                        m_act = 5;
                        m_actTag = true;
                    }
                    else {
                        m_act = 5;
                        m_actTag = true;
                    }
                }

                m_getCoinsTag = 1;
            }
        });
    }

    private void test(object _obj) {        
        AutoMapShowScript mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();

        if (mapInfo.m_mode == 3) {
            RewardReportScript m_rrScriptA = mapInfo.m_gameModeSucceedUI.GetComponent<RewardReportScript>();
            CameraConMainScript cameraCon = Camera.main.GetComponent<CameraConMainScript>();

            if (mapInfo.m_waitIconUI) {
                mapInfo.m_waitIconUI.SetActive(false);
            }

            m_rrScriptA.addReword(mapInfo.gameObject.GetComponent<ResManagerScript>().getLidByTheme(mapInfo.m_mapTheme, "c", null),Instance.m_sceneCoinsCount);
            m_rrScriptA.addReword(mapInfo.gameObject.GetComponent<ResManagerScript>().getLidByTheme(mapInfo.m_mapTheme, "gems", null),1);
            m_rrScriptA.StartAni();
            cameraCon.showThisUI(mapInfo.m_gameModeSucceedUI,null);
        }
        else {
            RewardReportScript m_rrScript = mapInfo.m_testModeSucceedUI.GetComponent<RewardReportScript>();
            CameraConMainScript m_cameraCon = Camera.main.GetComponent<CameraConMainScript>();

            if (mapInfo.m_waitIconUI) {
                mapInfo.m_waitIconUI.SetActive(false);
            }

            m_rrScript.addReword(mapInfo.gameObject.GetComponent<ResManagerScript>().getLidByTheme(mapInfo.m_mapTheme, "c", null),Instance.m_sceneCoinsCount);
            m_rrScript.addReword(mapInfo.gameObject.GetComponent<ResManagerScript>().getLidByTheme(mapInfo.m_mapTheme, "gems", null),1);
            m_rrScript.StartAni();
            m_cameraCon.showThisUI(mapInfo.m_testModeSucceedUI,null);
        }
    }

    public void uploadReward(string c_otherUser,string c_type,long c_count)
    {
        LeanCloud.AVObject gameItem = new LeanCloud.AVObject("RewardList");

        gameItem["userid"] = c_otherUser;
        gameItem["otherUserid"] = m_curUserID;
        gameItem["username"] = m_username;
        gameItem["type"] = c_type;
        gameItem["count"] = c_count;

        gameItem.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("reward saved");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
    }
    
	public void updateUI()
    {
        if (m_infoCoins == null) {
            GameObject objCoinsText = GameObject.Find("CoinsText");
            if (objCoinsText) {
                m_infoCoins = objCoinsText.GetComponent<Text>();
                
                if (m_gameMode >= 1) {
                    m_infoCoins.text = m_coinsCount.ToString();
                }
                else if (m_sceneAllCoinsCount > 0) {
                    m_infoCoins.text = m_sceneCoinsCount.ToString() + "/" + m_sceneAllCoinsCount.ToString();
                }
                else {
                    m_infoCoins.text = m_sceneCoinsCount.ToString();
                }
            }
        }
        else {
            if (m_gameMode >= 1) {
                m_infoCoins.text = m_coinsCount.ToString();
            }
            else if (m_sceneAllCoinsCount > 0) {
                m_infoCoins.text = m_sceneCoinsCount.ToString() + "/" + m_sceneAllCoinsCount.ToString();
            }
            else {
                m_infoCoins.text = m_sceneCoinsCount.ToString();
            }
        }

        if (m_infoUserCoins == null) {
            GameObject objCoinsText = GameObject.Find("UserCoinsText");
            if (objCoinsText) {
                m_infoUserCoins = objCoinsText.GetComponent<Text>();
                m_infoUserCoins.text = m_coinsCount.ToString();
            }
        }
        else {
            m_infoUserCoins.text = m_coinsCount.ToString();
        }

        if (m_infoGems == null) {
            GameObject objCoinsText = GameObject.Find("GemsText");
            if (objCoinsText) {
                m_infoGems = objCoinsText.GetComponent<Text>();
                m_infoGems.text = m_gemsCount.ToString();
            }
        }
        else {
            m_infoGems.text = m_gemsCount.ToString();
        }

        if (m_coinsBagsCount > 0) {
            GameObject objText = GameObject.Find("BagsCountText");
            if (objText) {
                Text bagsText = objText.GetComponent<Text>();
                bagsText.text = "+" + m_coinsBagsCount.ToString();
            }
        }

        if (m_infoScore == null) {
            GameObject objText = GameObject.Find("ScoreText");
            if (objText) {
                m_infoScore = objText.GetComponent<Text>();

                string str = m_sceneScoreCount.ToString();
                while (str.Length < 8) {
                    str = "0" + str;                    
                }

                m_infoScore.text = str;
            }
        }
        else {
            string str = m_sceneScoreCount.ToString();
            while (str.Length < 8) {
                str = "0" + str;                    
            }

            m_infoScore.text = str;
        }
        
        if (m_infoUsername == null) {
            GameObject o = GameObject.Find("UsernameText");
            if (o) {
                m_infoUsername = o.GetComponent<Text>();
                m_infoUsername.text = Instance.getStr("Username") + ": " + m_curUserID;
            }
        } else {
            m_infoUsername.text = Instance.getStr("Username") + ": " + m_curUserID;
        }
        
        if (m_infoSceneName == null) {
            GameObject o = GameObject.Find("UISceneName");
            if (o) {
                m_infoSceneName = o.GetComponent<Text>();
                m_infoSceneName.text = Instance.getStr("Level") + " " + m_sceneDetph;
            }
        } else {
            m_infoSceneName.text = Instance.getStr("Level") + " " + m_sceneDetph;
        }
    }

    public GameObject getDustMin(Vector3 c_pos)
    {
        if (!m_resLoaded) {
            loadRes();
        }

        for (int j = 0; j < 300; j ++) {
            GameObject eft = m_dustMinArray[j];
            if (eft && !eft.activeInHierarchy) {
                eft.transform.position = c_pos;
                eft.SetActive(true);
                
                return eft;
            }
        }

        return null;
    }

    public void loadRes()
    {
        if (m_resLoaded) {
            return;
        }

        m_dustMinArray = new GameObject[300];
        for (int j = 0; j < 300; j ++) {
            GameObject slugInstance = (GameObject)Resources.Load("dust/DustMin",typeof(GameObject));
            slugInstance = (GameObject)Instantiate((UnityEngine.Object)slugInstance, new Vector3(0,0,(float)0), new Quaternion());
            if (slugInstance) {
                slugInstance.SetActive(false);
                slugInstance.transform.parent = gameObject.transform;
                slugInstance.name = "DustMin";
                m_dustMinArray[j] = slugInstance;
            }
        }   

        m_eatCoinsSound = gameObject.AddComponent<AudioSource>();
        m_eatCoinsSound.clip = (AudioClip)Resources.Load("sound/soundEffect/吃到金币1" ,typeof(AudioClip));
        m_eatCoinsSound.loop = false;
        m_eatCoinsSound.playOnAwake = false;

        m_commonUnAtkSound = gameObject.AddComponent<AudioSource>();
        m_commonUnAtkSound.clip = (AudioClip)Resources
            .Load("sound/soundEffect/碰撞" ,typeof(AudioClip));
        m_commonUnAtkSound.loop = false;
        m_commonUnAtkSound.playOnAwake = false;
        
        m_levelUpSound = gameObject.AddComponent<AudioSource>();
        m_levelUpSound.clip = (AudioClip)Resources
            .Load("sound/soundEffect/[正面的铃声]Effect24" ,typeof(AudioClip));
        m_levelUpSound.loop = false;
        m_levelUpSound.playOnAwake = false;
                
        m_defRunSound = gameObject.AddComponent<AudioSource>();
        m_defRunSound.clip = (AudioClip)Resources.Load("sound/soundEffect/脚步-WQ20070419" ,typeof(AudioClip));
        m_defRunSound.loop = false;
        m_defRunSound.playOnAwake = false;
                
        m_defJumpSound = gameObject.AddComponent<AudioSource>();
        m_defJumpSound.clip = (AudioClip)Resources.Load("sound/soundEffect/跳跃-LTT20070511" ,typeof(AudioClip));
        m_defJumpSound.loop = false;
        m_defJumpSound.playOnAwake = false;
        
        m_levelSuccessSound = gameObject.AddComponent<AudioSource>();
        m_levelSuccessSound.clip = (AudioClip)Resources
            .Load("sound/soundEffect/[成功音乐]Syn-Bass11a_130_m_Am_16b" ,typeof(AudioClip));
        m_levelSuccessSound.loop = false;
        m_levelSuccessSound.playOnAwake = false;

        m_rewardSound = gameObject.AddComponent<AudioSource>();
        m_rewardSound.clip = (AudioClip)Resources
            .Load("sound/soundEffect/[正面的铃声]Effect24" ,typeof(AudioClip));
        m_rewardSound.loop = false;
        m_rewardSound.playOnAwake = false;

        m_resLoaded = true;
    }
    
    public static GDataClassScript Instance {
        get {
            if (_instance==null) {
                _instance = FindObjectOfType(typeof (GDataClassScript)) as GDataClassScript;

                if (_instance==null) {
                    GameObject container = new GameObject("GDataClassScript");
                    _instance = container.AddComponent<GDataClassScript>();

                    DontDestroyOnLoad(_instance.gameObject);

                }
            }

            return _instance;
        }
    }

    public Vector3 GetFixedPos(GameObject c_obj,Vector3 c_pos)
    {
        Vector3 fixedPos = c_pos;
        if (c_obj.transform.lossyScale.x < 0) {
            fixedPos.x = fixedPos.x * -1;
        }
        if (c_obj.transform.lossyScale.y < 0) {
            fixedPos.y = fixedPos.y * -1;
        }

        float len = Vector2.Distance(new Vector2(fixedPos.x,fixedPos.y),new Vector2(0.0f,0.0f));        
        float angle = getLineAngle(0,0,fixedPos.x,fixedPos.y);

        angle += c_obj.transform.rotation.eulerAngles.z;

        Vector2 pos = getLinePosByAngle(len,angle);

        return new Vector3(pos.x,pos.y,fixedPos.z);
    }
    
    public float getLineAngle(float c_x1,float c_y1,float c_x2,float c_y2)
    {
        float a = c_x2 - c_x1;
        float b = c_y2 - c_y1;

        if (a == 0 && b == 0) {
            return 0.0f;
        }
        if (b == 0 && a > 0) {
            return 0.0f;
        }
        else if (a == 0 && b > 0) {
            return 90.0f;
        }
        else if (b == 0 && a < 0) {
            return 180.0f;
        }
        else if (a == 0 && b < 0) {
            return 270.0f;
        }
    
        if (a > 0 && b > 0) {
            return Mathf.Atan(b/a) * 57.32484f;
        }
        else if (a < 0 && b > 0) {
            return 180 - Mathf.Atan(b/(a*-1)) * 57.32484f;
        }
        else if (a < 0 && b < 0) {
            return 180 + Mathf.Atan((b*-1)/(a*-1)) * 57.32484f;
        }
        else if (a > 0 && b < 0) {
            return 360 - Mathf.Atan((b*-1)/a) * 57.32484f;
        }

        return 0.0f;
    }

    public void showNote(string c_res,string c_image)       // show a not for the task
    {
        removeNote(c_res,c_image);

        GameObject oNote = new GameObject();
        oNote.name = c_res + c_image;
        RectTransform newNoteTransform = oNote.AddComponent<RectTransform>();
        oNote.AddComponent<CanvasRenderer>();
        Image newImage = oNote.AddComponent<Image>();
        newImage.transform.parent = Camera.main.GetComponent<CameraConMainScript>().m_ui.transform;

        RectTransform m_uiTransform = Camera.main.GetComponent<CameraConMainScript>().m_ui.GetComponent<RectTransform>();
        
        Sprite[] sprites;
        sprites = Resources.LoadAll<Sprite>(c_res);    
        foreach (Sprite sprite in sprites) {
            if (sprite.name == c_image) {
                newImage.sprite = sprite;
            }
        }
        newImage.SetNativeSize();
        newNoteTransform.position = new Vector3(m_uiTransform.rect.width / 2,m_uiTransform.rect.height * 0.9f,1.0f);
        newNoteTransform.localScale = new Vector3(2.0f,2.0f,1.0f);

        MoveToScriptForUI to = oNote.AddComponent<MoveToScriptForUI>();
        to.m_dest = new Vector3(m_uiTransform.rect.width / 2,m_uiTransform.rect.height * 0.86f,1.0f);
    }
    
    public void removeNote(string c_res,string c_image)
    {
        GameObject oNote = GameObject.Find(c_res + c_image);
        int j = 6;
        while (oNote && j > 0) {
            UnityEngine.Object.Destroy(oNote);
            oNote = null;
            oNote = GameObject.Find(c_res + c_image);
            j --;
        }
    }
    
    public void addCom(GameObject c_obj,string c_name)
    {
        if ("PlayerScript" == c_name) {
            c_obj.AddComponent<PlayerScript>();
        } 
        if ("ItemCommonScript" == c_name) {
            c_obj.AddComponent<ItemCommonScript>();
        } 
        if ("BoxScript" == c_name) {
            c_obj.AddComponent<BoxScript>();
        }
        if ("EnemyCommonScript" == c_name) {
            c_obj.AddComponent<EnemyCommonScript>();
        }
        if ("RewardCommonScript" == c_name) {
            c_obj.AddComponent<RewardCommonScript>();
        }
        if ("SlugCommonScript" == c_name) {
            c_obj.AddComponent<SlugCommonScript>();
        }
    }

    public void delObj(GameObject c_obj)
    {
        if (c_obj) {
            Destroy(c_obj);
        }
    }

    public void loadScene(string c_scene)
    {    
        if (c_scene != null && c_scene.Length > 0) {
            Application.LoadLevel(c_scene);
        }
    }
    
    public Vector3 findPlayerPos()
    {
        GameObject obj = GameObject.Find("Player");
        if (obj) {
            return obj.transform.position;
        }

        return new Vector3(0,0,0);
    }

    public Vector2 makeVector2(float c_x,float c_y)
    {
        return new Vector2(c_x,c_y);
    }

    public Vector3 makeVector2(float c_x,float c_y,float c_z)
    {
        return new Vector3(c_x,c_y,c_z);
    }

    public GameObject putObjByLid(string c_lid,Vector3 c_pos)
    {
        if (m_gameMode == 1) {
            Debug.Log("Instantiate " + c_lid);
            return PhotonNetwork.Instantiate(c_lid, c_pos, Quaternion.identity, 0);
        }
        else {
            if (m_rm == null) {
                m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
            }

            if (m_rm) {
                GameObject objB = m_rm.makeObjectByLid(c_lid);

                objB.transform.position = c_pos;
                objB.SetActive(true);
                objB.SendMessage("startRun",SendMessageOptions.DontRequireReceiver);

                return objB;
            }
        }

        return null;
    }

    // If which player is what's playingt this scene don't use this method
    public PlayerScript findPlayerInfo()
    {    
        GameObject p = GameObject.Find("Player");
        if (p) {
            return p.GetComponent<PlayerScript>();
        }
        
        return null;
    }

    public GameObject findObject(string c_name)
    {    
        return GameObject.Find(c_name);
    }

    public void setObjectPos(ref GameObject c_obj,float c_x,float c_y,float c_z)
    {
        c_obj.transform.position = new Vector3(c_x,c_y,c_z);
    }

    public void setObjectPos1(GameObject c_obj,float c_x,float c_y,float c_z)
    {    
        c_obj.transform.position = new Vector3(c_x,c_y,c_z);
    }

    private void createAppInfo()
    {
        LeanCloud.AVObject poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "usercount";
        poly["value"] = "0";        
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });


        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "urlForiOS";
        poly["value"] = "http://www.gamesite.example";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "urlForAndroid";
        poly["value"] = "http://www.gamesite.example";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "urlForWin";
        poly["value"] = "http://www.gamesite.example";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "urlForMac";
        poly["value"] = "http://www.gamesite.example";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "status";
        poly["value"] = "run";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "nver";
        poly["value"] = "1.0";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "rver";
        poly["value"] = "1.0";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
        
        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "defMapWidth";
        poly["value"] = "80";
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "defMapHeight";
        poly["value"] = "40";       
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });

        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "marketingPageForAndroid";
        poly["value"] = string.Empty;       
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "marketingPageForiOS";
        poly["value"] = string.Empty;       
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "marketingPageForWin";
        poly["value"] = string.Empty;       
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "marketingPageForMac";
        poly["value"] = string.Empty;       
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
        
        poly = new LeanCloud.AVObject("AppInfo");
        poly["key"] = "pushMsg";
        poly["value"] = "yes";       
        poly.SaveAsync().ContinueWith(t1 =>
        {
            if (!t1.IsFaulted)
            {
                Debug.Log("SaveAsync");
            }
            else
            {
                Debug.Log("error: " + t1.Exception.Message.ToString());
            }
        });
    }
    
    public uint GetLongTime()
    {
        DateTime t1970=new DateTime(1970,1,1);  
        DateTime now=DateTime.Now;  
        TimeSpan ts=now-t1970;  

        TimeZone zone = TimeZone.CurrentTimeZone;   
        TimeSpan offset = zone.GetUtcOffset(now);  
        
        ts-=offset;  
        return (uint)ts.TotalSeconds;  
    }

    public System.DateTime SystemTime2DateTime()
    {
        System.DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970,1,1));  
        long t = long.Parse(GetLongTime() + "0000000");  
        System.TimeSpan span = new System.TimeSpan(t);  
        return dt.Add(span);  
    }
    
    public float getLineLen(float c_x1,float c_y1,float c_x2,float c_y2)
    {
        float a = c_x2 - c_x1;
        float b = c_y2 - c_y1; 

        if (a < 0) {
            a = a * -1;
        }
        if (b < 0) {
            b = b * -1;
        }

        return Mathf.Sqrt(a * a + b * b);
    }

    public Vector2 getLinePosByAngle(float c_len,float c_angle)
    {
        Vector2 pos = new Vector2(0.0f,0.0f); 

        pos.x = Mathf.Cos(c_angle/360 * 6.28f) * c_len;
        pos.y = Mathf.Sin(c_angle/360 * 6.28f) * c_len;

        return pos;
    }

    public float screenXtoGame(float c_x)
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float w = Screen.width;
        float h = Screen.height;
        float gw = (w/h) * size * 2.0f;

        return (c_x/Screen.width) * gw - gw/2.0f + Camera.main.GetComponent<Camera>().transform.position.x;
    }

    public float screenYtoGame(float c_y)
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float gh = size * 2.0f;

        return c_y/(Screen.height) * gh - size + Camera.main.GetComponent<Camera>().transform.position.y;
    }

    public float gameXtoScreen(float c_x)
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float w = Screen.width;
        float h = Screen.height;
        float gw = (w/h) * size * 2.0f;
        float dx = c_x - Camera.main.GetComponent<Camera>().transform.position.x + gw/2.0f;

        return dx * (Screen.height/(size * 2.0f));
    }

    public float gameYtoScreen(float c_y)
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float dy = c_y - Camera.main.GetComponent<Camera>().transform.position.y + size;

        return dy * (Screen.height/(size * 2.0f));
    }

    public float gameXtoScreen1080(float c_x)
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float w = Screen.width;
        float h = Screen.height;
        float gw = (w/h) * size * 2.0f;
        float dx = c_x - Camera.main.GetComponent<Camera>().transform.position.x + gw/2.0f;
        float gameWidth = 1080.0f;
        if (Screen.width > Screen.height) {
            gameWidth = 1960;
        }

        return dx * (Screen.height/(size * 2.0f)) / Screen.width * gameWidth;
    }

    public float gameYtoScreen1080(float c_y)
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float gameHeight = 1080;
        if (Screen.width > Screen.height) {
            gameHeight = 1960;
        }
        float dy = c_y - Camera.main.GetComponent<Camera>().transform.position.y + size;

        return dy * (Screen.height/(size * 2.0f)) / Screen.height * (gameHeight * ((float)Screen.height/(float)Screen.width));
    }

    public float getScreenWidthInGame()
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float w = Screen.width;
        float h = Screen.height;
        float gw = (w/h) * size * 2.0f;

        return gw;
    }

    public float getScreenHeightInGame()
    {
        float size = Camera.main.GetComponent<Camera>().orthographicSize;
        float gh = size * 2.0f;
        
        return gh;
    }
}
