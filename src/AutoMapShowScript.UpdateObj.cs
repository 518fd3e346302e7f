/*
 * Rebuilds the scene object for one layer cell from the resource index stored in m_layerArray. A
 * negative index only empties the cell. Otherwise the cell's current object is destroyed and a new
 * one is made, either from the m_resList template or, for player, enemy and box items in modes
 * above 1, through GDataClassScript.putObjByLid. The new object is placed on the tile grid by its
 * alignment, its hold area and per-cell configGet values, then given physics, reward and note
 * settings and stored in m_layerObjs and m_layerInfos. The tex/texPro/preTex resources and all
 * others follow two near-parallel branches that differ in several details.
 */
using UnityEngine;
using LeanCloud;

public partial class AutoMapShowScript : MonoBehaviour
{
    /// <summary>
    /// c_layer, c_x and c_y index m_layerArray, m_layerObjs and m_layerInfos, so they must lie
    /// inside those arrays. c_mode is only forwarded to setTiledByArray on the tex branch. Every
    /// early return after the clearing step leaves the cell with no recorded object.
    /// </summary>
    public void updateObj(int c_layer, int c_x, int c_y, int c_mode)
    {
        // x and y start as the requested cell, but a player spawn below may replace them with the
        // saved tile. From then on, positions, config lookups and the final m_layerObjs slot use
        // the replaced values. c_x and c_y keep the requested cell for the reward lookup and the
        // hold-cell marking.
        int x = c_x;
        int y = c_y;

        // A non-negative entry is an index into m_resList. A negative entry means the cell holds
        // nothing and falls to the clearing branch at the end.
        if (m_layerArray[c_layer, x, y] >= 0)
        {
            // obj is the template. A missing or destroyed entry fails Unity's bool test, so the
            // cell is left exactly as it was.
            GameObject obj = m_resList[m_layerArray[c_layer, x, y]];
            if (obj)
            {
                // res_info is read from the template, not from an instance; its m_resType, m_type
                // and m_resSceneIndex strings choose every branch below.
                DrawableItemScript res_info = obj.GetComponent<DrawableItemScript>();

                if (m_mode == 4)//如果是水平式游戏，则使用触发式宝箱
                {
                    if (res_info.m_resSceneIndex == "c" || res_info.m_resSceneIndex == "r" || res_info.m_resSceneIndex == "rbox")
                    {
                        // In mode 4 these three scene indexes return before anything is destroyed,
                        // so whatever object already sits in the cell is kept untouched.
                        return;
                    }
                }

                if (res_info)
                {
                    // The old entry is dropped before any spawning, so the cell is empty if a
                    // later branch returns early. DestroyImmediate removes the old object at once
                    // rather than at the end of the frame.
                    m_layerInfos[c_layer, x, y] = null;
                    if (m_layerObjs[c_layer, x, y] != null) GameObject.DestroyImmediate(m_layerObjs[c_layer, x, y]);
                    m_layerObjs[c_layer, x, y] = null;

                    // Resources with m_resType tex, texPro or preTex take this branch. Every other
                    // m_resType goes to the else branch, which mirrors this one. That branch has
                    // no ore, setTiledByArray or view-mode steps, but it adds shopDesk stocking
                    // and hold-cell marking.
                    if (res_info.m_resType == "tex" || res_info.m_resType == "texPro" || res_info.m_resType == "preTex")
                    {
                        // Stays null unless a putObjByLid spawn below assigns it; a null value
                        // leads to the plain template Instantiate further down.
                        GameObject new_obj = null;

                        if (res_info.m_type == "enemy" || res_info.m_type == "box")
                        {
                            // Modes 0 and 1 skip this block, so in those modes enemy and box items
                            // are plain template copies.
                            if (m_mode > 1)
                            {
                                if (m_clientMode == 0)
                                {
                                    // The spawn point is the cell centre at the layer depth, and
                                    // the alignment step below overwrites it. Example: x 3 with
                                    // tile width 0.32 gives 3*0.32+0.16 = 1.12.
                                    new_obj = GDataClassScript.Instance.putObjByLid(res_info.m_lid,
                                        new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance));
                                }
                                else
                                {
                                    // With a non-zero m_clientMode, enemy and box items are not
                                    // created by this method at all, and the cell stays empty
                                    // after the clearing above.
                                    return;
                                }
                            }
                        }

                        // Player cells in modes above 1 are spawned only while m_player is unset,
                        // and they may be placed at a saved tile instead of this cell.
                        if (res_info.m_type == "player" && m_mode > 1)
                        {
                            if (m_player)
                            {
                                // A player already exists, so this cell gets no object.
                                return;
                            }

                            // This call uses the cell centre with z 0 rather than the layer depth.
                            // A result of 1 ends the call with no object recorded for this cell.
                            if (putPlayerFromOldScene(
                                    new Vector3(x * m_tiledWdith + m_tiledWdith * 0.5f, y * m_tiledHeight + m_tiledHeight * 0.5f, 0)
                                ) == 1)
                            {
                                return;
                            }

                            if (m_clientMode == 0)
                            {
                                // Client mode 0 uses a saved tile only when m_playerLoadPos is 1.
                                // Each saved coordinate is used once and reset to -1, so a later
                                // call falls back to the map cell. X and Y are checked separately,
                                // so one axis may come from the save while the other keeps the map
                                // cell.
                                if (GDataClassScript.Instance.m_playerLoadPos == 1)
                                {
                                    if (GDataClassScript.Instance.m_playerSavedPosX >= 0)
                                    {
                                        x = GDataClassScript.Instance.m_playerSavedPosX;
                                        GDataClassScript.Instance.m_playerSavedPosX = -1;
                                    }
                                    if (GDataClassScript.Instance.m_playerSavedPosY >= 0)
                                    {
                                        y = GDataClassScript.Instance.m_playerSavedPosY;
                                        GDataClassScript.Instance.m_playerSavedPosY = -1;
                                    }
                                }

                                // Spawns the player at the centre of the possibly replaced cell,
                                // at this layer's depth.
                                new_obj = GDataClassScript.Instance.putObjByLid(res_info.m_lid,
                                        new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance));
                                if (res_info.m_type == "player")
                                {
                                    new_obj.name = "Player";
                                }
                                // Setting m_player here makes any further player cell take the
                                // early return above.
                                m_player = new_obj;
                                // Hands the map's m_gameMode to the player. It is written again
                                // below, after placement and again in the rigidbody block when
                                // m_gameMode is 2.
                                new_obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;
                            }
                            else
                            {
                                // Non-zero client modes use any saved coordinate that is present,
                                // without checking m_playerLoadPos, and reset it to -1 after use.
                                if (GDataClassScript.Instance.m_playerSavedPosX >= 0)
                                {
                                    x = GDataClassScript.Instance.m_playerSavedPosX;
                                    GDataClassScript.Instance.m_playerSavedPosX = -1;
                                }
                                if (GDataClassScript.Instance.m_playerSavedPosY >= 0)
                                {
                                    y = GDataClassScript.Instance.m_playerSavedPosY;
                                    GDataClassScript.Instance.m_playerSavedPosY = -1;
                                }

                                new_obj = GDataClassScript.Instance.putObjByLid(res_info.m_lid,
                                        new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance));
                                if (res_info.m_type == "player")
                                {
                                    new_obj.name = "Player";
                                }
                                m_player = new_obj;
                                new_obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;

                            }
                        }

                        // Everything not spawned above, including every object in modes 0 and 1,
                        // is copied from the template.
                        if (new_obj == null)
                        {
                            new_obj = (GameObject)Instantiate(//生成一份资源模板， 摆放到指定位置
                                obj,
                                new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance),
                                default(Quaternion));
                            // Copying the template's name keeps Unity's (Clone) suffix off the
                            // instance.
                            new_obj.name = obj.name;
                        }
                        // script belongs to the new instance, not to the template that res_info
                        // came from, so the per-instance edits below leave the template as it is.
                        DrawableItemScript script = new_obj.GetComponent<DrawableItemScript>();//绘图脚本
                        // Only z is fixed here: m_mainLayer*m_layerDistance minus
                        // c_layer*m_layerDistance, so with a positive distance each higher c_layer
                        // gets a smaller z. Example: main layer 2, distance 1, layer 3 gives z =
                        // -1.
                        Vector3 position = new Vector3(0, 0, m_mainLayer * m_layerDistance - c_layer * m_layerDistance);

                        // In maps with m_moveByTiled set, a negative alignment is replaced by 1
                        // before the choices below read it.
                        if (m_moveByTiled && script.m_hAlign < 0) script.m_hAlign = 1;
                        if (m_moveByTiled && script.m_vAlign < 0) script.m_vAlign = 1;
                        // Chooses where the pivot sits in the tile: right edge x*w+w, centre
                        // x*w+w/2, or left edge x*w for any other value. Example: x 3 and w 0.32
                        // give 1.28, 1.12 or 0.96.
                        if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_RIGHT)
                        {
                            position.x = x * m_tiledWdith + m_tiledWdith;
                        }
                        else if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_CENTER)
                        {
                            position.x = x * m_tiledWdith + m_tiledWdith * 0.5f;
                        }
                        else
                        {
                            position.x = x * m_tiledWdith;
                        }
                        // The same rule applies to y: VA_TOP gives y*h+h, VA_CENTER gives y*h+h/2,
                        // and any other value gives y*h.
                        if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_TOP)
                        {
                            position.y = y * m_tiledHeight + m_tiledHeight;
                        }
                        else if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_CENTER)
                        {
                            position.y = y * m_tiledHeight + m_tiledHeight / 2.0f;
                        }
                        else
                        {
                            position.y = y * m_tiledHeight;
                        }

                        // Per-cell offsets are stored under posAddrX, posAddrY and posAddrZ. A
                        // missing key leaves that axis at 0. A present value that is not a number,
                        // including an empty one, makes float.Parse throw a FormatException.
                        Vector3 position_addr = new Vector3(0, 0, 0);
                        string str_pos = null;
                        str_pos = configGet(c_layer, x, y, "posAddrX");
                        if (str_pos != null)
                        {
                            position_addr.x = float.Parse(str_pos);
                        }
                        str_pos = configGet(c_layer, x, y, "posAddrY");
                        if (str_pos != null)
                        {
                            position_addr.y = float.Parse(str_pos);
                        }
                        str_pos = configGet(c_layer, x, y, "posAddrZ");
                        if (str_pos != null)
                        {
                            position_addr.z = float.Parse(str_pos);
                        }

                        // This is the first real placement. Setting the parent keeps the world
                        // position just set, and showThis runs with the object already in place.
                        new_obj.transform.position = position + position_addr;
                        new_obj.transform.parent = transform;
                        script.showThis();

                        // m_posAddr, a fixed offset held on the item's own script, is added after
                        // showThis, on top of the config offsets.
                        new_obj.transform.position += script.m_posAddr;
                        // These back-references tie the item to this map, its layer and its cell.
                        // m_startTiledX and m_startTiledY record the cell it was created on, which
                        // equals m_atX and m_atY at this point.
                        script.m_map = this;
                        script.m_atLayer = c_layer;
                        script.m_atX = x;
                        script.m_atY = y;
                        script.m_startTiledX = x;
                        script.m_startTiledY = y;
                        script.m_sceneMode = m_mode;

                        // z is nudged by a tenth of the world y, so objects placed higher get a
                        // larger z. Example: y 2.5 adds 0.25.
                        new_obj.transform.position += new Vector3(0, 0, new_obj.transform.position.y / 10.0f);

                        // In view mode 1, world y and z are swapped and the object is turned 90
                        // degrees about X, so the map's vertical axis becomes the depth axis. This
                        // happens before the hold alignment below.
                        if (GDataClassScript.Instance.m_viewMode == 1)
                        {
                            new_obj.transform.position = new Vector3(new_obj.transform.position.x, new_obj.transform.position.z, new_obj.transform.position.y);
                            new_obj.transform.Rotate(new Vector3(90, 0, 0));

                        }

                        // Repeats the player naming for template copies made in modes 0 and 1, and
                        // also passes m_moveByTiled to the PlayerScript.
                        if (res_info.m_type == "player")//玩家角色要标记出来
                        {
                            new_obj.name = "Player";
                            m_player = new_obj;
                            new_obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;
                            new_obj.GetComponent<PlayerScript>().m_moveByTiled = m_moveByTiled; // as the enemies below
                        }
                        // Enemy items get the tile-movement flag only when they carry
                        // EnemyCommonScript; others are left alone.
                        if (res_info.m_type == "enemy")
                        {
                            if (new_obj.GetComponent<EnemyCommonScript>())
                            {
                                new_obj.GetComponent<EnemyCommonScript>().m_moveByTiled = m_moveByTiled;
                            }
                        }

                        // The return and ship items get fixed names that replace the template name
                        // copied above.
                        if (res_info.m_resSceneIndex == "return")
                        {
                            new_obj.name = "EnterAndExitPoint";
                        }
                        if (res_info.m_resSceneIndex == "ship")
                        {
                            new_obj.name = "Ship";
                        }

                        // Physics: in modes 0 and 1 every body is made kinematic. In other modes,
                        // m_physics 1 makes the body dynamic and any other value keeps it
                        // kinematic.
                        Rigidbody2D rigidbody = new_obj.GetComponent<Rigidbody2D>();
                        if (rigidbody)
                        {
                            if (m_mode == 0 || m_mode == 1)//只有测试模式和编辑模式，物体没有反应
                            {
                                rigidbody.isKinematic = true;
                            }
                            else
                            {
                                if (res_info.m_physics == 1)//打开重力效果
                                {
                                    rigidbody.isKinematic = false;
                                }
                                else
                                {
                                    rigidbody.isKinematic = true;
                                }
                            }

                            // m_gameMode 2 then overrides that result. Bodies that are neither
                            // player nor enemy become kinematic whatever m_physics says. Players
                            // and enemies keep the kinematic state set above but lose gravity.
                            if (m_gameMode == 2)//如果是横版游戏模式
                            {
                                if (res_info.m_type != "player" && res_info.m_type != "enemy")
                                {
                                    rigidbody.isKinematic = true;
                                }
                                else
                                {
                                    rigidbody.gravityScale = 0;
                                    if (res_info.m_type == "player")
                                    {
                                        new_obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;
                                    }
                                }
                            }
                        }

                        // The reward key is read at the requested c_x and c_y, not at the possibly
                        // replaced x and y. A missing or empty value, or a negative index, skips
                        // the block. Non-numeric text makes int.Parse throw, and an index past
                        // m_resList throws too.
                        ItemCommonScript item_script = new_obj.GetComponent<ItemCommonScript>();
                        string str_reward = configGet(c_layer, c_x, c_y, "reward");
                        if (item_script && str_reward != null && str_reward != string.Empty && int.Parse(str_reward) >= 0)
                        {
                            GameObject reward_res = m_resList[int.Parse(str_reward)];
                            if (reward_res)
                            {
                                DrawableItemScript tmp_script = reward_res.GetComponent<DrawableItemScript>();
                                if (tmp_script)
                                {
                                    // Only SM_EDIT mode draws the reward template's icon; other
                                    // modes call drawRewardIcon with null. A reward template with
                                    // no icon image gets no draw call but is still assigned below.
                                    if (tmp_script.m_iconImage)
                                    {
                                        if (m_mode == (int)DrawableItemScript.SceneMode.SM_EDIT)
                                        {
                                            item_script.drawRewardIcon(m_resList[int.Parse(str_reward)].GetComponent<DrawableItemScript>().m_iconImage, script);
                                        }
                                        else
                                        {
                                            item_script.drawRewardIcon(null, script);
                                        }
                                    }
                                }
                                // The template itself is stored as the reward, with a count of 1.
                                item_script.m_reward = reward_res;
                                item_script.m_rewardCount = 1;
                            }
                        }

                        //装饰的其实方块所允许的格数
                        if (script.m_holdLeft != 0 || script.m_holdBottom != 0 || script.m_holdRight != 0 || script.m_holdTop != 0)
                        {
                            // When the item holds extra tiles, its sprite is fitted to the whole
                            // held span rather than its own cell. The renderer is m_bottomSr, then
                            // m_sr, then any SpriteRenderer on the object. If none is found, the
                            // placement stays as it is.
                            SpriteRenderer sr = script.m_bottomSr;
                            if (sr == null) sr = script.m_sr;
                            if (sr == null) sr = new_obj.GetComponent<SpriteRenderer>();

                            if (sr != null)
                            {
                                // For VA_CENTER the span runs from (y-holdBottom)*h to
                                // (y+holdTop+1)*h, and the sprite's bounds are centred in it.
                                // sr.bounds.max.y minus position.y is the pivot-to-top distance.
                                // Example: y 2, h 1, holdTop 1, holdBottom 0, and a sprite 1.5
                                // high with its pivot at the bottom give max 4 and min 2. The new
                                // y is 4-(4-2-1.5)/2-1.5 = 2.25, so the sprite spans 2.25 to 3.75.
                                if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_CENTER)
                                {
                                    float max_y = (y + script.m_holdTop) * m_tiledHeight + m_tiledHeight;
                                    float min_y = (y - script.m_holdBottom) * m_tiledHeight;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.y = max_y - (max_y - min_y - sr.bounds.size.y) / 2.0f - (sr.bounds.max.y - new_obj.transform.position.y);
                                    new_obj.transform.position = tmp_pos;

                                }
                                // For VA_TOP, the sprite's top edge is moved to the top of the
                                // held span.
                                if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_TOP)
                                {
                                    float max_y = (y + script.m_holdTop) * m_tiledHeight + m_tiledHeight;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.y = max_y - (sr.bounds.max.y - new_obj.transform.position.y);
                                    new_obj.transform.position = tmp_pos;
                                }
                                // For VA_BOTTOM, the sprite's bottom edge is moved to the bottom
                                // of the held span. Example: a bounds minimum 0.2 below the pivot
                                // puts the pivot at min_y+0.2.
                                if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_BOTTOM)
                                {
                                    float min_y = (y - script.m_holdBottom) * m_tiledHeight;
                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.y = min_y + (new_obj.transform.position.y - sr.bounds.min.y);
                                    new_obj.transform.position = tmp_pos;
                                }

                                // The horizontal cases mirror the vertical ones, using holdLeft
                                // and holdRight, and run after them. An alignment value outside
                                // these three cases leaves that axis as placed.
                                if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_CENTER)
                                {
                                    float max_x = (x + script.m_holdRight) * m_tiledWdith + m_tiledWdith;
                                    float min_x = (x - script.m_holdLeft) * m_tiledWdith;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.x = max_x - (max_x - min_x - sr.bounds.size.x) / 2.0f - (sr.bounds.max.x - new_obj.transform.position.x);
                                    new_obj.transform.position = tmp_pos;

                                }
                                if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_LEFT)
                                {
                                    float min_x = (x - script.m_holdLeft) * m_tiledWdith;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.x = min_x + (new_obj.transform.position.x - sr.bounds.min.x);
                                    new_obj.transform.position = tmp_pos;
                                }
                                if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_RIGHT)
                                {
                                    float max_x = (x + script.m_holdRight) * m_tiledWdith + m_tiledWdith;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.x = max_x - (sr.bounds.max.x - new_obj.transform.position.x);
                                    new_obj.transform.position = tmp_pos;
                                }
                            }

                        }

                        // Rotation comes after the hold fitting, so the fitting used the unrotated
                        // bounds. The angle is in degrees about Z, and an unparseable value is
                        // skipped because TryParse is used here.
                        if (script.m_canRotate == 1)
                        {
                            string str_angle = configGet(c_layer, x, y, "angle");
                            if (str_angle != null && str_angle.Length > 0)
                            {
                                float angle = 0;
                                bool result = float.TryParse(str_angle, out angle);
                                if (result)
                                {
                                    new_obj.transform.Rotate(new Vector3(0, 0, angle));
                                }
                            }
                        }

                        // direction, timerMode and speedScale are read only when the item's
                        // matching capability flag is non-zero. Empty strings are skipped, but
                        // other non-numeric text makes Parse throw.
                        if (script.m_canChangeDirection != 0)
                        {
                            string tmp_value = configGet(c_layer, x, y, "direction");
                            if (tmp_value != null && tmp_value.Length > 0)
                            {
                                script.m_direction = int.Parse(tmp_value);
                            }
                        }

                        if (script.m_canTimer != 0)
                        {
                            string str_value = configGet(c_layer, x, y, "timerMode");
                            if (str_value != null && str_value.Length > 0)
                            {
                                script.m_timerMode = int.Parse(str_value);
                            }
                        }

                        if (script.m_canSpeedScale != 0)
                        {
                            string str_value = configGet(c_layer, x, y, "speedScale");
                            if (str_value != null && str_value.Length > 0)
                            {
                                script.m_speedScale = float.Parse(str_value);
                            }
                        }

                        // Items with scene index e, b_tiled or ck get a GetRewardScript, added if
                        // missing. It is set to the scene depth, base reward c, tag rewardCount
                        // and rate 7, with show type autoIcon on this branch.
                        if (script.m_resSceneIndex == "e" || script.m_resSceneIndex == "b_tiled" || script.m_resSceneIndex == "ck")
                        {
                            GetRewardScript reward_script = new_obj.GetComponent<GetRewardScript>();
                            if (reward_script == null)
                            {
                                reward_script = new_obj.AddComponent<GetRewardScript>();
                            }
                            reward_script.m_level = GDataClassScript.Instance.m_sceneDetph;
                            reward_script.m_showType = "autoIcon";
                            reward_script.m_useThemeIndex = true;
                            reward_script.m_baseReward = "c";
                            reward_script.m_tag = "rewardCount";
                            reward_script.m_rewardLid = "sceneReward";
                            reward_script.m_rewardRate = 7;
                        }

                        // b_reward items get the same setup with base reward b_reward, their own
                        // count tag, rate 3, and an empty m_rewardLid on this branch.
                        if (script.m_resSceneIndex == "b_reward")//宝箱是打开获得奖励的
                        {
                            GetRewardScript reward_script = new_obj.GetComponent<GetRewardScript>();
                            if (reward_script == null)
                            {
                                reward_script = new_obj.AddComponent<GetRewardScript>();
                            }
                            reward_script.m_level = GDataClassScript.Instance.m_sceneDetph;
                            reward_script.m_showType = "autoIcon";
                            reward_script.m_useThemeIndex = true;
                            reward_script.m_baseReward = "b_reward";
                            reward_script.m_tag = "b_reward_rewardCount";
                            reward_script.m_rewardLid = "";
                            reward_script.m_rewardRate = 3;
                        }

                        // An itemLid value replaces the item's own id only when it is non-empty.
                        string str_lid = configGet(c_layer, x, y, "itemLid");
                        if (str_lid != null && str_lid.Length > 0)
                        {
                            script.m_itemLid = str_lid;
                        }

                        // noteMode is copied even when empty, while noteCommand and noteText need
                        // text. All three are applied only when the object has a
                        // ShowTextDlgScript.
                        string str_note_mode = configGet(c_layer, x, y, "noteMode");
                        if (str_note_mode != null)
                        {
                            ShowTextDlgScript stds = new_obj.GetComponent<ShowTextDlgScript>();
                            if (stds)
                            {
                                stds.m_mode = str_note_mode;
                            }
                        }
                        string note_command = configGet(c_layer, x, y, "noteCommand");
                        if (note_command != null && note_command.Length > 0)
                        {
                            ShowTextDlgScript stds = new_obj.GetComponent<ShowTextDlgScript>();
                            if (stds)
                            {
                                stds.m_command = note_command;
                            }
                        }
                        string note_text = configGet(c_layer, x, y, "noteText");
                        if (note_text != null && note_text.Length > 0)
                        {
                            ShowTextDlgScript stds = new_obj.GetComponent<ShowTextDlgScript>();
                            if (stds)
                            {
                                stds.m_text = note_text;
                            }
                        }

                        // Objects with OreScript first get their stored lastUpdate and curLevel
                        // back. UpdateOre then runs with GDataClassScript's current long time, so
                        // it starts from the saved state. Non-numeric stored text makes Parse
                        // throw.
                        OreScript new_obj_ore = new_obj.GetComponent<OreScript>();
                        if (new_obj_ore)
                        {
                            string str_value = configGet(c_layer, x, y, "lastUpdate");
                            if (str_value != null && str_value.Length > 0)
                            {
                                new_obj_ore.m_lastUpdate = long.Parse(str_value);
                            }

                            str_value = configGet(c_layer, x, y, "curLevel");
                            if (str_value != null && str_value.Length > 0)
                            {
                                new_obj_ore.m_curLevel = int.Parse(str_value);
                            }

                            new_obj_ore.UpdateOre(GDataClassScript.Instance.GetLongTime());
                        }
                        // setTiledByArray receives the map, the cell, the resource index and the
                        // caller's c_mode. It runs only on this branch, before the object is
                        // recorded.
                        script.setTiledByArray(this, c_layer, x, y, m_layerArray[c_layer, x, y], c_mode);
                        // The instance and its script are recorded at x, y. For a player placed at
                        // a saved tile, that is the saved cell rather than c_x, c_y.
                        m_layerObjs[c_layer, x, y] = new_obj;
                        m_layerInfos[c_layer, x, y] = script;
                        // In modes above 1, startRun is sent to every script on the object.
                        // DontRequireReceiver keeps objects without such a method from raising an
                        // error.
                        if (m_mode > 1)
                        {
                            new_obj.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
                        }
                        // SM_EDIT mode refreshes the item's note object, and every other mode
                        // clears it.
                        if (m_mode != (int)DrawableItemScript.SceneMode.SM_EDIT)
                        {
                            script.clearNoteObj();
                        }
                        else
                        {
                            script.updateNoteObj();
                        }
                    }
                    else
                    {
                        // The enemy, box and player spawning below repeats the rules of the tex
                        // branch.
                        GameObject new_obj = null;

                        if (res_info.m_type == "enemy" || res_info.m_type == "box")
                        {
                            // As above, modes above 1 spawn enemy and box items through
                            // putObjByLid only in client mode 0. Otherwise the call returns with
                            // the cell empty.
                            if (m_mode > 1)
                            {
                                if (m_clientMode == 0)
                                {
                                    new_obj = GDataClassScript.Instance.putObjByLid(res_info.m_lid,
                                        new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance));
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }

                        if (res_info.m_type == "player" && m_mode > 1)
                        {
                            // While m_player is set, a further player cell gets no object.
                            if (m_player)
                            {
                                return;
                            }

                            // A result of 1 from putPlayerFromOldScene ends the call before any
                            // spawn.
                            if (putPlayerFromOldScene(
                                    new Vector3(x * m_tiledWdith + m_tiledWdith * 0.5f, y * m_tiledHeight + m_tiledHeight * 0.5f, 0)
                                ) == 1)
                            {
                                return;
                            }

                            if (m_clientMode == 0)
                            {
                                // Saved coordinates are used only when m_playerLoadPos is 1. Each
                                // one is used once and reset to -1, on its own axis.
                                if (GDataClassScript.Instance.m_playerLoadPos == 1)
                                {
                                    if (GDataClassScript.Instance.m_playerSavedPosX >= 0)
                                    {
                                        x = GDataClassScript.Instance.m_playerSavedPosX;
                                        GDataClassScript.Instance.m_playerSavedPosX = -1;
                                    }
                                    if (GDataClassScript.Instance.m_playerSavedPosY >= 0)
                                    {
                                        y = GDataClassScript.Instance.m_playerSavedPosY;
                                        GDataClassScript.Instance.m_playerSavedPosY = -1;
                                    }
                                }

                                new_obj = GDataClassScript.Instance.putObjByLid(res_info.m_lid,
                                        new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance));
                                if (res_info.m_type == "player")
                                {
                                    new_obj.name = "Player";
                                }
                                m_player = new_obj;
                                new_obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;

                            }
                            else
                            {
                                // Non-zero client modes use saved coordinates without checking
                                // m_playerLoadPos.
                                if (GDataClassScript.Instance.m_playerSavedPosX >= 0)
                                {
                                    x = GDataClassScript.Instance.m_playerSavedPosX;
                                    GDataClassScript.Instance.m_playerSavedPosX = -1;
                                }
                                if (GDataClassScript.Instance.m_playerSavedPosY >= 0)
                                {
                                    y = GDataClassScript.Instance.m_playerSavedPosY;
                                    GDataClassScript.Instance.m_playerSavedPosY = -1;
                                }

                                new_obj = GDataClassScript.Instance.putObjByLid(res_info.m_lid,
                                        new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance));
                                if (res_info.m_type == "player")
                                {
                                    new_obj.name = "Player";
                                }
                                m_player = new_obj;
                                new_obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;

                            }
                        }

                        // On this branch the template copy keeps the name Unity gives it, with the
                        // (Clone) suffix, unless it is renamed below.
                        if (new_obj == null)
                        {
                            new_obj = (GameObject)Instantiate(//生成一份资源模板， 摆放到指定位置
                                obj,
                                new Vector3(x * m_tiledWdith + m_tiledWdith / 2.0f, y * m_tiledHeight + m_tiledHeight / 2.0f, m_mainLayer * m_layerDistance - c_layer * m_layerDistance),
                                default(Quaternion));
                        }
                        // Every later edit on this branch goes to the instance's script.
                        DrawableItemScript script = new_obj.GetComponent<DrawableItemScript>();//绘图脚本
                        // z starts at the layer depth. x and y come from the same alignment
                        // formulas as the tex branch.
                        Vector3 position = new Vector3(0, 0, m_mainLayer * m_layerDistance - c_layer * m_layerDistance);

                        // A negative alignment becomes 1 only when m_moveByTiled is set.
                        if (m_moveByTiled && script.m_hAlign < 0) script.m_hAlign = 1;
                        if (m_moveByTiled && script.m_vAlign < 0) script.m_vAlign = 1;
                        if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_RIGHT)
                        {
                            position.x = x * m_tiledWdith + m_tiledWdith;
                        }
                        else if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_CENTER)
                        {
                            position.x = x * m_tiledWdith + m_tiledWdith * 0.5f;
                        }
                        else
                        {
                            position.x = x * m_tiledWdith;
                        }
                        if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_TOP)
                        {
                            position.y = y * m_tiledHeight + m_tiledHeight;
                        }
                        else if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_CENTER)
                        {
                            position.y = y * m_tiledHeight + m_tiledHeight / 2.0f;
                        }
                        else
                        {
                            position.y = y * m_tiledHeight;
                        }

                        // Config offsets follow the same rules as above: missing keys leave 0, and
                        // non-numeric values throw.
                        Vector3 position_addr = new Vector3(0, 0, 0);
                        string str_pos = null;
                        str_pos = configGet(c_layer, x, y, "posAddrX");
                        if (str_pos != null)
                        {
                            position_addr.x = float.Parse(str_pos);
                        }
                        str_pos = configGet(c_layer, x, y, "posAddrY");
                        if (str_pos != null)
                        {
                            position_addr.y = float.Parse(str_pos);
                        }
                        str_pos = configGet(c_layer, x, y, "posAddrZ");
                        if (str_pos != null)
                        {
                            position_addr.z = float.Parse(str_pos);
                        }
                        // Placement, parenting and showThis happen here. On this branch m_posAddr
                        // is added much later, after the physics, shop and reward setup.
                        new_obj.transform.position = position + position_addr;
                        new_obj.transform.parent = transform;
                        script.showThis();

                        // The same y-based depth nudge is applied. This branch has no view-mode
                        // swap.
                        new_obj.transform.position += new Vector3(0, 0, new_obj.transform.position.y / 10.0f);

                        // Template-copied players are named and stored in m_player, but this
                        // branch gives them no PlayerScript settings here.
                        if (res_info.m_type == "player")//玩家角色要标记出来
                        {
                            new_obj.name = "Player";
                            m_player = new_obj;
                        }
                        if (res_info.m_type == "enemy")
                        {
                            if (new_obj.GetComponent<EnemyCommonScript>())
                            {
                                new_obj.GetComponent<EnemyCommonScript>().m_moveByTiled = m_moveByTiled;
                            }

                            // When m_gameMode is 2 and m_moveByTiled is set, every enemy whose
                            // m_moveType is not 13 has it set to 0. A type of 13 is kept.
                            if (m_gameMode == 2)//如果是横版游戏模式
                            {
                                if (m_moveByTiled)
                                {
                                    if (new_obj.GetComponent<EnemyCommonScript>())
                                    {
                                        if (new_obj.GetComponent<EnemyCommonScript>().m_moveType != 13)//非随机位置出现的其实都是不动
                                        {
                                            new_obj.GetComponent<EnemyCommonScript>().m_moveType = 0;
                                        }
                                    }
                                }
                            }
                        }

                        // The return item gets a fixed name here; the ship item is renamed after
                        // the physics block.
                        if (res_info.m_resSceneIndex == "return")
                        {
                            new_obj.name = "EnterAndExitPoint";
                        }

                        // The physics rules match the tex branch: kinematic in modes 0 and 1,
                        // otherwise set by m_physics, then the m_gameMode 2 overrides.
                        Rigidbody2D rigidbody = new_obj.GetComponent<Rigidbody2D>();
                        if (rigidbody)
                        {
                            if (m_mode == 0 || m_mode == 1)//只有测试模式和编辑模式，物体没有反应
                            {
                                rigidbody.isKinematic = true;
                            }
                            else
                            {
                                if (res_info.m_physics == 1)//打开重力效果
                                {
                                    rigidbody.isKinematic = false;
                                }
                                else
                                {
                                    rigidbody.isKinematic = true;
                                }
                            }

                            if (m_gameMode == 2)//如果是横版游戏模式
                            {
                                if (res_info.m_type != "player" && res_info.m_type != "enemy")
                                {
                                    rigidbody.isKinematic = true;
                                }
                                else
                                {
                                    rigidbody.gravityScale = 0;
                                    if (res_info.m_type == "player")
                                    {
                                        new_obj.GetComponent<PlayerScript>().m_gameMode = m_gameMode;
                                    }
                                }
                            }
                        }

                        // The fixed Ship name replaces whatever name the instance had.
                        if (res_info.m_resSceneIndex == "ship")
                        {
                            new_obj.name = "Ship";
                        }

                        // The dont flag of a shopDesk cell is logged on every rebuild, whatever
                        // its value.
                        if (res_info.m_resSceneIndex == "shopDesk")
                        {
                            Debug.Log("shopDesk dont " + configGet(c_layer, c_x, c_y, "dont") + "-");
                        }

                        // A shopDesk is stocked only while its cell's dont flag is not yes. The
                        // flag is set before tmp_gun is made, so each desk cell gets at most one
                        // attempt, even if makeObjectByLid returns nothing.
                        if (res_info.m_resSceneIndex == "shopDesk" && configGet(c_layer, c_x, c_y, "dont") != "yes")
                        {
                            configSet(c_layer, c_x, c_y, "dont", "yes");

                            // The lid is picked at random from the map theme's sceneGun entries
                            // for m_mapColor.
                            string gun_lid = m_resManager.getLidByThemeRandom(m_mapTheme, "sceneGun", m_mapColor);

                            GameObject tmp_gun = m_resManager.makeObjectByLid(gun_lid);//生成资源实例
                            if (tmp_gun)
                            {
                                tmp_gun.SetActive(true);
                                // If tmp_gun has no RewardCommonScript, the whole call ends here.
                                // The desk is then never recorded in m_layerObjs and gets no
                                // startRun, while tmp_gun stays active.
                                RewardCommonScript reward_script = tmp_gun.GetComponent<RewardCommonScript>();
                                if (reward_script == null)
                                {
                                    return;
                                }
                                reward_script.m_onShop = true;
                                // A price of zero or below falls back to 100.
                                if (reward_script.m_price <= 0)
                                {
                                    reward_script.m_price = 100;
                                }

                                // Only rewards of type gun get a ShowTextDlgScript. It carries the
                                // localized Buy text and copies the reward's shop flag, currency
                                // and price.
                                if (reward_script.m_type == "gun")
                                {
                                    ShowTextDlgScript stds = tmp_gun.AddComponent<ShowTextDlgScript>();
                                    stds.m_mode = "";
                                    stds.m_text = GDataClassScript.Instance.getStr("Buy");
                                    stds.m_onShop = reward_script.m_onShop;
                                    stds.m_currency = reward_script.m_currency;
                                    stds.m_price = reward_script.m_price;
                                }



                                // Both the tag and the physics layer are named reward.
                                tmp_gun.tag = "reward";
                                tmp_gun.layer = LayerMask.NameToLayer("reward");
                                if (tmp_gun)
                                {
                                    // tmp_gun is placed 0.18 left of and 1.7 above the desk's
                                    // pivot, 0.01 lower in z, and then parented to the desk so it
                                    // moves with it.
                                    tmp_gun.transform.position = new Vector3(new_obj.transform.position.x - 0.18f,
                                         new_obj.transform.position.y + 1.7f,
                                         new_obj.transform.position.z - 0.01f
                                             );

                                    tmp_gun.SetActive(true);
                                    // startRun is sent to tmp_gun whatever m_mode is.
                                    tmp_gun.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
                                    tmp_gun.transform.parent = new_obj.transform;
                                    tmp_gun.name = "shopGun";

                                    // A missing BoxCollider2D is added as a trigger. An existing
                                    // collider keeps its own isTrigger setting.
                                    BoxCollider2D sc_box = tmp_gun.GetComponent<BoxCollider2D>();
                                    if (sc_box == null)
                                    {
                                        sc_box = tmp_gun.AddComponent<BoxCollider2D>();
                                        sc_box.isTrigger = true;
                                    }

                                    // The body, whether found or added, is made kinematic with no
                                    // gravity, so physics forces won't move it.
                                    Rigidbody2D rigidbody2d = tmp_gun.GetComponent<Rigidbody2D>();
                                    if (rigidbody2d == null)
                                    {
                                        rigidbody2d = tmp_gun.AddComponent<Rigidbody2D>();
                                    }
                                    if (rigidbody2d)
                                    {
                                        rigidbody2d.gravityScale = 0;
                                        rigidbody2d.isKinematic = true;
                                    }
                                }
                            }
                        }

                        // The reward lookup matches the tex branch: it reads c_x, c_y and throws
                        // on bad text or an index past m_resList.
                        ItemCommonScript item_script = new_obj.GetComponent<ItemCommonScript>();
                        string str_reward = configGet(c_layer, c_x, c_y, "reward");
                        if (item_script && str_reward != null && str_reward != string.Empty && int.Parse(str_reward) >= 0)
                        {
                            GameObject reward_res = m_resList[int.Parse(str_reward)];
                            if (reward_res)
                            {
                                DrawableItemScript tmp_script = reward_res.GetComponent<DrawableItemScript>();
                                if (tmp_script)
                                {
                                    if (tmp_script.m_iconImage)
                                    {
                                        if (m_mode == (int)DrawableItemScript.SceneMode.SM_EDIT)
                                        {
                                            item_script.drawRewardIcon(m_resList[int.Parse(str_reward)].GetComponent<DrawableItemScript>().m_iconImage, script);
                                        }
                                        else
                                        {
                                            item_script.drawRewardIcon(null, script);
                                        }
                                    }
                                }
                                item_script.m_reward = reward_res;
                                item_script.m_rewardCount = 1;
                            }
                        }

                        // m_posAddr and the map back-references are applied here, after the
                        // rewards and physics, rather than right after showThis.
                        new_obj.transform.position += script.m_posAddr;
                        script.m_map = this;
                        script.m_atLayer = c_layer;
                        script.m_atX = x;
                        script.m_atY = y;
                        script.m_startTiledX = x;
                        script.m_startTiledY = y;
                        script.m_sceneMode = m_mode;

                        //装饰的其实方块所允许的格数

                        if (script.m_holdLeft != 0 || script.m_holdBottom != 0 || script.m_holdRight != 0 || script.m_holdTop != 0)
                        {
                            // The hold fitting repeats the tex branch: the sprite comes from
                            // m_bottomSr, m_sr or the object, then is fitted vertically and
                            // horizontally to the held span.
                            SpriteRenderer sr = script.m_bottomSr;
                            if (sr == null) sr = script.m_sr;
                            if (sr == null) sr = new_obj.GetComponent<SpriteRenderer>();

                            if (sr != null)
                            {
                                if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_CENTER)
                                {
                                    float max_y = (y + script.m_holdTop) * m_tiledHeight + m_tiledHeight;
                                    float min_y = (y - script.m_holdBottom) * m_tiledHeight;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.y = max_y - (max_y - min_y - sr.bounds.size.y) / 2.0f - (sr.bounds.max.y - new_obj.transform.position.y);
                                    new_obj.transform.position = tmp_pos;

                                }
                                if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_TOP)
                                {
                                    float max_y = (y + script.m_holdTop) * m_tiledHeight + m_tiledHeight;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.y = max_y - (sr.bounds.max.y - new_obj.transform.position.y);
                                    new_obj.transform.position = tmp_pos;
                                }
                                if (script.m_vAlign == (int)DrawableItemScript.VerticalAlign.VA_BOTTOM)
                                {
                                    float min_y = (y - script.m_holdBottom) * m_tiledHeight;
                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.y = min_y + (new_obj.transform.position.y - sr.bounds.min.y);
                                    new_obj.transform.position = tmp_pos;
                                }

                                if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_CENTER)
                                {
                                    // Example: x 4, w 1, holdLeft 1 and holdRight 0 give a span
                                    // from 3 to 5. A sprite 1.6 wide is centred to cover 3.2 to
                                    // 4.8.
                                    float max_x = (x + script.m_holdRight) * m_tiledWdith + m_tiledWdith;
                                    float min_x = (x - script.m_holdLeft) * m_tiledWdith;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.x = max_x - (max_x - min_x - sr.bounds.size.x) / 2.0f - (sr.bounds.max.x - new_obj.transform.position.x);
                                    new_obj.transform.position = tmp_pos;

                                }
                                if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_LEFT)
                                {
                                    float min_x = (x - script.m_holdLeft) * m_tiledWdith;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.x = min_x + (new_obj.transform.position.x - sr.bounds.min.x);
                                    new_obj.transform.position = tmp_pos;
                                }
                                if (script.m_hAlign == (int)DrawableItemScript.HorizontalAlign.HA_RIGHT)
                                {
                                    float max_x = (x + script.m_holdRight) * m_tiledWdith + m_tiledWdith;

                                    Vector3 tmp_pos = new_obj.transform.position;
                                    tmp_pos.x = max_x - (sr.bounds.max.x - new_obj.transform.position.x);
                                    new_obj.transform.position = tmp_pos;
                                }
                            }

                        }

                        // Every cell in the hold rectangle around c_x, c_y gets a fresh
                        // GridInfoScript pointing back at this object's cell and is marked with
                        // use 5. Cells outside the map are skipped.
                        if (script.m_holdTop > 0 || script.m_holdRight > 0 || script.m_holdLeft > 0 || script.m_holdBottom > 0)
                        {
                            // The fitting above runs for any non-zero hold, but this marking needs
                            // at least one positive hold. Rows run from c_y-holdBottom to
                            // c_y+holdTop inclusive. Example: c_x 0, holdLeft 1, holdRight 1 and
                            // other holds 0 visit x0 -1, 0 and 1, and -1 is skipped.
                            for (int y0 = c_y - script.m_holdBottom; y0 <= c_y + script.m_holdTop; ++y0)
                            {
                                for (int x0 = c_x - script.m_holdLeft; x0 <= c_x + script.m_holdRight; ++x0)
                                {
                                    if (x0 < 0 || x0 >= m_width || y0 < 0 || y0 >= m_height)
                                    {
                                        continue;
                                    }
                                    GameObject tmp_obj = m_gridObjs[x0, y0];
                                    // Destroy takes effect at the end of the frame, so for the
                                    // rest of it the grid object carries both the old and the new
                                    // GridInfoScript. m_gridInfos is pointed at the new one.
                                    Destroy(tmp_obj.GetComponent<GridInfoScript>());
                                    GridInfoScript info = tmp_obj.AddComponent<GridInfoScript>();
                                    m_gridInfos[x0, y0] = info;
                                    info.useThis(c_layer);
                                    info.m_objPosX = c_x;
                                    info.m_objPosY = c_y;
                                    // When no hold is negative, the object's own cell lies inside
                                    // the rectangle and gets the same mark as the covered cells.
                                    setUse(c_layer, x0, y0, 5);
                                }
                            }
                        }

                        // Rotation, direction, timer and speed settings follow the tex branch's
                        // rules, read at the possibly replaced x, y.
                        if (script.m_canRotate == 1)
                        {
                            string str_angle = configGet(c_layer, x, y, "angle");
                            if (str_angle != null && str_angle.Length > 0)
                            {
                                float angle = 0;
                                bool result = float.TryParse(str_angle, out angle);
                                if (result)
                                {
                                    new_obj.transform.Rotate(new Vector3(0, 0, angle));
                                }
                            }
                        }

                        if (script.m_canChangeDirection != 0)
                        {
                            string tmp_value = configGet(c_layer, x, y, "direction");
                            if (tmp_value != null && tmp_value.Length > 0)
                            {
                                script.m_direction = int.Parse(tmp_value);
                            }
                        }

                        if (script.m_canTimer != 0)
                        {
                            string str_value = configGet(c_layer, x, y, "timerMode");
                            if (str_value != null && str_value.Length > 0)
                            {
                                script.m_timerMode = int.Parse(str_value);
                            }
                        }

                        if (script.m_canSpeedScale != 0)
                        {
                            string str_value = configGet(c_layer, x, y, "speedScale");
                            if (str_value != null && str_value.Length > 0)
                            {
                                script.m_speedScale = float.Parse(str_value);
                            }
                        }

                        // The reward setup matches the tex branch except for the jump show type.
                        if (script.m_resSceneIndex == "e" || script.m_resSceneIndex == "b_tiled" || script.m_resSceneIndex == "ck")
                        {
                            GetRewardScript reward_script = new_obj.GetComponent<GetRewardScript>();
                            if (reward_script == null)
                            {
                                reward_script = new_obj.AddComponent<GetRewardScript>();
                            }
                            reward_script.m_level = GDataClassScript.Instance.m_sceneDetph;
                            reward_script.m_showType = "jump";
                            reward_script.m_useThemeIndex = true;
                            reward_script.m_baseReward = "c";
                            reward_script.m_tag = "rewardCount";
                            reward_script.m_rewardLid = "sceneReward";
                            reward_script.m_rewardRate = 7;
                        }

                        // On this branch b_reward items also use jump and set m_rewardLid to
                        // sceneReward; the tex branch leaves it empty.
                        if (script.m_resSceneIndex == "b_reward")//宝箱是打开获得奖励的
                        {
                            GetRewardScript reward_script = new_obj.GetComponent<GetRewardScript>();
                            if (reward_script == null)
                            {
                                reward_script = new_obj.AddComponent<GetRewardScript>();
                            }
                            reward_script.m_level = GDataClassScript.Instance.m_sceneDetph;
                            reward_script.m_showType = "jump";
                            reward_script.m_useThemeIndex = true;
                            reward_script.m_baseReward = "b_reward";
                            reward_script.m_tag = "b_reward_rewardCount";
                            reward_script.m_rewardLid = "sceneReward";
                            reward_script.m_rewardRate = 3;
                        }

                        // The item id and note overrides behave as on the tex branch.
                        string str_lid = configGet(c_layer, x, y, "itemLid");
                        if (str_lid != null && str_lid.Length > 0)
                        {
                            script.m_itemLid = str_lid;
                        }

                        string str_note_mode = configGet(c_layer, x, y, "noteMode");
                        if (str_note_mode != null)
                        {
                            ShowTextDlgScript stds = new_obj.GetComponent<ShowTextDlgScript>();
                            if (stds)
                            {
                                stds.m_mode = str_note_mode;
                            }
                        }
                        string note_command = configGet(c_layer, x, y, "noteCommand");
                        if (note_command != null && note_command.Length > 0)
                        {
                            ShowTextDlgScript stds = new_obj.GetComponent<ShowTextDlgScript>();
                            if (stds)
                            {
                                stds.m_command = note_command;
                            }
                        }
                        string note_text = configGet(c_layer, x, y, "noteText");
                        if (note_text != null && note_text.Length > 0)
                        {
                            ShowTextDlgScript stds = new_obj.GetComponent<ShowTextDlgScript>();
                            if (stds)
                            {
                                stds.m_text = note_text;
                            }
                        }


                        // The object is recorded at x, y. This branch calls neither
                        // setTiledByArray nor UpdateOre.
                        m_layerObjs[c_layer, x, y] = new_obj;
                        m_layerInfos[c_layer, x, y] = script;
                        // Run-mode startup and the note handling for SM_EDIT match the tex branch.
                        if (m_mode > 1)
                        {
                            new_obj.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
                        }

                        if (m_mode != (int)DrawableItemScript.SceneMode.SM_EDIT)
                        {
                            script.clearNoteObj();
                        }
                        else
                        {
                            script.updateNoteObj();
                        }

                    }
                }
            }
        }
        else
        {
            // A negative index empties the cell the same way the clearing step above does,
            // destroying any old object immediately.
            m_layerInfos[c_layer, x, y] = null;
            if (m_layerObjs[c_layer, x, y] != null) GameObject.DestroyImmediate(m_layerObjs[c_layer, x, y]);
            m_layerObjs[c_layer, x, y] = null;
        }
    }
}
