/*
 * Keeps a networked character in sync over Photon. On the owner, OnPhotonSerializeView writes
 * position, rotation, scale, animation status and facing. On other clients it reads the same
 * values in the same order, keeps position and rotation as targets and applies the rest at once.
 * Update then moves the remote copy toward the target, while the peer listener callbacks only log.
 */
using Photon;
using UnityEngine;

using ExitGames.Client.Photon;

public class NetworkCharacterScript : Photon.MonoBehaviour, IPhotonPeerListener
{
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    /// <summary>
    /// Stays false until the first packet arrives, so remote copies are not pulled toward the
    /// default zero position.
    /// </summary>
    private bool hasReceivedState;

    public PhotonView photonView;

    void Update()
    {
        if (this.photonView == null)
        {
            this.photonView = GetComponent<PhotonView>();
        }

        if (this.photonView != null && !this.photonView.isMine && this.hasReceivedState)
        {
            // Remote copies close 10 * deltaTime of the gap per frame, about a sixth at 60 fps,
            // and snap once within 0.1; rotation is applied directly.
            float distance = Vector3.Distance(this.transform.position, correctPlayerPos);
            if (distance < 0.1f)
            {
                this.transform.position = correctPlayerPos;
            }
            else
            {
                this.transform.position = Vector3.Lerp(this.transform.position, correctPlayerPos, Time.deltaTime * 10);
            }

            this.transform.rotation = correctPlayerRot;
        }
    }

    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// 操作响应回调函数
    /// </summary>
    /// <param name="operationResponse"></param>
    public void OnOperationResponse(OperationResponse operationResponse)
    {
        Debug.Log(string.Format("服务器返回响应：{0}", operationResponse.ToStringFull()));

        // Codes 1 and 2 are logged as entering and leaving a room; other codes are ignored.
        switch (operationResponse.OperationCode)
        {
            case 1:
                Debug.Log("进入游戏房间");
                break;
            case 2:
                Debug.Log("离开游戏房间");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 连接状态改变回调函数
    /// </summary>
    /// <param name="statusCode"></param>
    public void OnStatusChanged(StatusCode statusCode)
    {
        switch ((int)statusCode)
        {
            case (int)StatusCode.Connect: //连接成功
                Debug.Log("Connect Success!");
                break;
            case (int)StatusCode.ExceptionOnConnect:
                Debug.Log("ExceptionOnConnect!");
                break;
            case (int)StatusCode.Disconnect:
                Debug.Log("Disconnect!");
                break;
        }
    }

    /// <summary>
    /// 事件触发回调函数
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEvent(EventData eventData)
    {
        Debug.Log(string.Format("触发了事件:{0}", eventData.ToStringFull()));
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must follow this write order exactly. The facing values are sent only when
        // EnemyCommonScript or PlayerScript is present, so sender and receiver need the same
        // components for the stream to line up, and DrawableItemScript is required on both.
        if (stream.isWriting)
        {
            stream.SendNext(this.transform.position);
            stream.SendNext(this.transform.rotation);
            stream.SendNext(this.transform.localScale);

            stream.SendNext(this.GetComponent<DrawableItemScript>().m_aniStatus); //增加动作目标

            EnemyCommonScript es = this.GetComponent<EnemyCommonScript>();
            if (es!= null)
            {
                stream.SendNext(es.faceT);
            }

             PlayerScript ps2 = this.GetComponent<PlayerScript>();
            if (ps2 != null)
            {
                stream.SendNext(ps2.faceT);
            }
        }
        else
        {
            this.correctPlayerPos = (Vector3)stream.ReceiveNext();
            this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
            this.hasReceivedState = true;
            // Scale and animation status are applied immediately, without smoothing.
            this.transform.localScale = (Vector3)stream.ReceiveNext();

            this.GetComponent< DrawableItemScript>().m_aniStatus = (int)stream.ReceiveNext();

            EnemyCommonScript es = this.GetComponent<EnemyCommonScript>();
            if (es != null)
            {
                es.faceT = (float)stream.ReceiveNext();
            }

            PlayerScript ps2 = this.GetComponent<PlayerScript>();
            if (ps2 != null)
            {
                ps2.faceT = (float)stream.ReceiveNext();
            }
        }
    }
}
