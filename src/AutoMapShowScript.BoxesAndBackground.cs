/*
 * Turns the tile grid of this map object into BoxCollider2D objects and builds tiled background
 * sprite layers. Three box builders share one greedy scan. A makedFlag grid marks covered tiles,
 * and a run of matching tiles grows rightwards along a row, then downwards while the whole span
 * still matches; one box then covers it. autoMakeOWGround grows along rows only. Each builder
 * first destroys its previous group object by name, so repeated calls rebuild rather than stack.
 * Sizes come from m_width, m_height, m_tiledWdith and m_tiledHeight, and the last four helpers
 * convert between screen pixels and main-camera world units.
 */
using UnityEngine;

public partial class AutoMapShowScript : MonoBehaviour
{
    /// <summary>
    /// Builds merged colliders for tiles where tiledBoxTest accepts layer c_layer and mask c_mask,
    /// under a group named "Layer" + c_layer + the mask's layer name. superSlug boxes become
    /// triggers carrying a SlugCommonScript with m_atk 1000 and m_fixed set, Water boxes become
    /// triggers, and anything else is ground. At most 801 boxes are made per call: the counter is
    /// checked before it is incremented, and the method returns once it passes 800, leaving later
    /// tiles without boxes.
    /// </summary>
    void autoMakeBoxByLayerMask(int c_layer,int  c_mask)
	{
        int i = c_layer;


        



        // Destroying the old group also destroys every child box under it, so the scan below
        // starts with no boxes for this layer and mask.
        GameObject originalHColliders = GameObject.Find("Layer"+c_layer + LayerMask.LayerToName(c_mask));

        if (originalHColliders)
        {
            DestroyImmediate(originalHColliders);
        }

        // The map object itself is put on the ground layer and tag on every call, whatever mask is
        // being built.
        gameObject.layer = LayerMask.NameToLayer("ground");
        gameObject.tag = "ground";

        int makedTest = 0;

        // Trimmed from each horizontal side of every box, so a box is 0.04 units narrower than the
        // tiles it covers.
        float mergeEsp = 0.02f;

        // Slug and water boxes lose a third of a tile height at both top and bottom, keeping the
        // band in the middle of the merged rows; e.g. a 2-tile stack with tile height 0.9 becomes
        // 1.8 - 0.6 = 1.2 tall.
        float retreatE = 0;
        if (
            c_mask == LayerMask.NameToLayer("superSlug")
            || c_mask == LayerMask.NameToLayer("Water")
            
            )
        {
            retreatE = m_tiledHeight/3;
        }

       

        // makedFlag is indexed [column y, row x], so y runs across m_width and x across m_height.
        // A non-zero entry means the tile already belongs to a box and may neither start nor join
        // another.
        int[,] makedFlag = new int[m_width, m_height];
        for (int y = 0; y < m_width; y++)
        {
            for (int x = 0; x < m_height; x++)
            {
                makedFlag[y, x] = 0;
            }
        }

        for (int y = 0; y < m_width; y++)
        {
            // Rows are walked from the top (m_height - 1) down, so each box starts at its top-left
            // tile and can only grow right and down.
            for (int x = m_height - 1; x >= 0; x--)
            {
                
                // Tiles already absorbed by an earlier box are skipped, so each tile ends up in at
                // most one box per call.
                if (tiledBoxTest(i, y, x, c_mask) && makedFlag[y, x] == 0)
                {
                    if (makedTest > 800)
                    {
                        return;
                    }

                    makedTest++;

                    // A box object with this start-tile name is reused if it exists, and a new
                    // BoxCollider2D is added to it instead of creating a second object.
                    GameObject originalColider = GameObject.Find("Layer" +LayerMask.LayerToName( c_mask) + "_" + y + "_" + x);

                    if (originalColider == null)
                    {
                        // The group object is created lazily at the first box, sits at this
                        // object's position and is parented to it, so it moves with the map and is
                        // destroyed with it.
                        GameObject currentInNO = GameObject.Find("Layer" + c_layer + LayerMask.LayerToName(c_mask));

                        if (currentInNO == null)
                        {
                            currentInNO = new GameObject();

                            

                            currentInNO.transform.position = gameObject.transform.position + new Vector3(0, 0, 0);

                            currentInNO.transform.parent = gameObject.transform;

                            currentInNO.name =  "Layer" + c_layer + LayerMask.LayerToName(c_mask);

                            

                        }

                        originalColider = new GameObject();

                        originalColider.transform.position = currentInNO.transform.position;

                        originalColider.transform.parent = currentInNO.transform;

                        originalColider.name = "Layer" + LayerMask.LayerToName(c_mask) + "_" + y + "_" + x;

                        if (c_mask == LayerMask.NameToLayer("superSlug"))
                        {
                            originalColider.layer = LayerMask.NameToLayer("superSlug");
                            originalColider.tag = "slug";

                            SlugCommonScript slugScript = originalColider.AddComponent<SlugCommonScript>();
                            slugScript.m_atk = 1000;
                            slugScript.m_fixed = true;
                        }
                        else if (c_mask == LayerMask.NameToLayer("Water"))
                        {
                            originalColider.layer = LayerMask.NameToLayer("Water");
                            originalColider.tag = "water";


                        }
                        else
                        {
                            originalColider.layer = LayerMask.NameToLayer("ground");
                            originalColider.tag = "ground";
                        }


                    }



                    BoxCollider2D originalBox = originalColider.AddComponent<BoxCollider2D>();

                    if (c_mask == LayerMask.NameToLayer("Water") || c_mask == LayerMask.NameToLayer("superSlug"))
                    {
                        originalBox.isTrigger = true;
                    }
                    
                    // Starts as the centre of the single tile (y, x) in world units relative to
                    // the map origin; e.g. with 1x1 tiles, tile (2, 5) gives centre (2.5, 5.5) and
                    // size (1, 1).
                    Vector2 toSet = new Vector2(y * m_tiledWdith + m_tiledWdith / 2, x * m_tiledHeight + m_tiledHeight / 2);

                    Vector2 toSetSize = new Vector2(m_tiledWdith, m_tiledHeight);



                    makedFlag[y, x] = 1;

                    // Grows the box rightwards along row x. Each absorbed column widens it by one
                    // tile and moves the centre half a tile right; e.g. absorbing columns 3 and 4
                    // in the example gives size (3, 1) and centre x 3.5. On the first miss, endY
                    // is stepped back so it names the last column taken.
                    int endY = y + 1;
                    for (; endY < m_width; endY++)
                    {
                        if (tiledBoxTest(i, endY, x, c_mask) && makedFlag[endY, x] == 0)
                        {
                            toSetSize.x += m_tiledWdith;

                            toSet.x += m_tiledWdith / 2;

                            
                            makedFlag[endY, x] = 1;
                        }
                        else
                        {
                            endY--;

                            break;
                        }
                    }

                    // If the run reached the right edge, the loop exits with endY equal to
                    // m_width, one past the last column, so it is clamped back.
                    if (endY >= m_width)
                    {
                        endY = m_width - 1;
                    }

                    // Grows downwards one row at a time. A row is taken only if every column from
                    // y to endY matches and is unmarked; otherwise growth stops. Each row adds a
                    // tile to the height and moves the centre down half a tile; e.g. adding row 4
                    // in the example gives size (3, 2) and centre y 5.0.
                    for (int hx = x - 1; hx >= 0; hx--)
                    {
                        int makedColsum = 0;

                        for (int hy = y; hy <= endY; hy++)
                        {
                            if (!tiledBoxTest(i, hy, hx, c_mask) || makedFlag[hy, hx] != 0)
                            {
                                makedColsum = 1;
                            }
                        }

                        if (makedColsum == 0)
                        {
                            for (int hy = y; hy <= endY; hy++)
                            {
                                makedFlag[hy, hx] = 1;
                            }

                            toSetSize.y += m_tiledHeight;
                            toSet.y -= m_tiledHeight / 2;


                        }
                        else
                        {
                            break;
                        }
                    }

                    // Trimming after merging applies the margins once per box rather than once per
                    // tile.
                    toSetSize.x -= mergeEsp * 2;
                    toSetSize.y -= retreatE * 2;


                    // BoxCollider2D offset and size are in the object's local space, so
                    // world-sized values are divided by the map's scale; with a scale of 2, a
                    // 3-unit box becomes 1.5 local units.
                    toSet.x /= gameObject.transform.localScale.x;
                    toSet.y /= gameObject.transform.localScale.y;

                    toSetSize.x /= gameObject.transform.localScale.x;
                    toSetSize.y /= gameObject.transform.localScale.y;
                    originalBox.offset = toSet;
                    originalBox.size = toSetSize;

                }

            }
        }
	}

    /// <summary>
    /// Same greedy merge as autoMakeBoxByLayerMask, but a tile matches when getTiledID on layer
    /// m_mainLayer + c_layer equals c_targtV. The group is named "Layer" + c_targtV and placed 10 *
    /// c_targtV units along z. Whether a box is a water trigger or ground is decided by the m_type
    /// of the DrawableItemScript on the object getResByIndex returns for the target id.
    /// </summary>
    void autoMakeBox(int c_layer, int c_targtV)
    {
        int i = m_mainLayer + c_layer;


        GameObject originalHColliders = GameObject.Find("Layer" +c_targtV);

        if (originalHColliders)
        {
            DestroyImmediate(originalHColliders);
        }

        gameObject.layer = LayerMask.NameToLayer("ground");
        gameObject.tag = "ground";

        int targetV = c_targtV;
        int makedTest = 0;

        float mergeEsp = 0.02f;



        // Stays 0 here, so these boxes keep the full height of their rows and are only trimmed
        // horizontally.
        float retreatE = 0;

        int[,] makedFlag = new int[m_width, m_height];
        for (int y = 0; y < m_width; y++)
        {
            for (int x = 0; x < m_height; x++)
            {
                makedFlag[y, x] = 0;
            }
        }

        for (int y = 0; y < m_width; y++)
        {
            for (int x = m_height - 1; x >= 0; x--)
            {


                if (getTiledID(i, y, x) == targetV && makedFlag[y, x] == 0)
                {
                    if (makedTest > 800)
                    {
                        return;
                    }

                    makedTest++;

                    // The child name is "Layer" + id + "_" + column + "_" + row, keyed by the
                    // box's start tile.
                    GameObject originalColider = GameObject.Find("Layer" + targetV + "_" + y + "_" + x);

                    if (originalColider == null)
                    {
                        GameObject currentInNO = GameObject.Find("Layer" + targetV);

                        if (currentInNO == null)
                        {
                            currentInNO = new GameObject();



                            currentInNO.transform.position = gameObject.transform.position + new Vector3(0, 0, 10 * targetV);

                            currentInNO.transform.parent = gameObject.transform;

                            currentInNO.name = "Layer" + targetV;



                        }

                        originalColider = new GameObject();

                        originalColider.transform.position = currentInNO.transform.position;

                        originalColider.transform.parent = currentInNO.transform;

                        originalColider.name = "Layer" + targetV + "_" + y + "_" + x;

                        if (
                            getResByIndex(targetV).GetComponent<DrawableItemScript>().m_type== "water"
                            )
                        {
                            originalColider.layer = LayerMask.NameToLayer("Water");
                            originalColider.tag = "water";
                        }
                        else
                        {
                            originalColider.layer = LayerMask.NameToLayer("ground");
                            originalColider.tag = "ground";

                        }
                    }



                    BoxCollider2D originalBox = originalColider.AddComponent<BoxCollider2D>();
                    if (
                        getResByIndex(targetV).GetComponent<DrawableItemScript>().m_type == "water"
                        )
                    {
                        originalBox.isTrigger = true;
                    }
                    
                    Vector2 toSet = new Vector2(y * m_tiledWdith + m_tiledWdith / 2, x * m_tiledHeight + m_tiledHeight / 2);

                    Vector2 toSetSize = new Vector2(m_tiledWdith, m_tiledHeight);



                    makedFlag[y, x] = 1;
                    // autoMake receives each tile as soon as it is marked, together with the box's
                    // object: first the start tile, then every tile added along the row, then
                    // every tile of each extra row.
                    autoMake(y, x, targetV, originalColider);

                    int endY = y + 1;
                    for (; endY < m_width; endY++)
                    {
                        if (getTiledID(i, endY, x) == targetV && makedFlag[endY, x] == 0)
                        {
                            toSetSize.x += m_tiledWdith;

                            toSet.x += m_tiledWdith / 2;





                            makedFlag[endY, x] = 1;
                            autoMake(endY, x, targetV, originalColider);
                        }
                        else
                        {
                            endY--;


                            break;
                        }
                    }

                    if (endY >= m_width)
                    {
                        endY = m_width - 1;
                    }

                    for (int hx = x - 1; hx >= 0; hx--)
                    {
                        int makedColsum = 0;

                        for (int hy = y; hy <= endY; hy++)
                        {
                            if (getTiledID(i, hy, hx) != targetV || makedFlag[hy, hx] != 0)
                            {
                                makedColsum = 1;
                            }
                        }

                        if (makedColsum == 0)
                        {
                            for (int hy = y; hy <= endY; hy++)
                            {
                                makedFlag[hy, hx] = 1;


                                autoMake(hy, hx, targetV, originalColider);
                            }

                            toSetSize.y += m_tiledHeight;
                            toSet.y -= m_tiledHeight / 2;


                        }
                        else
                        {
                            break;
                        }
                    }

                    toSetSize.x -= mergeEsp * 2;
                    toSetSize.y -= retreatE * 2;


                    toSet.x /= gameObject.transform.localScale.x;
                    toSet.y /= gameObject.transform.localScale.y;

                    toSetSize.x /= gameObject.transform.localScale.x;
                    toSetSize.y /= gameObject.transform.localScale.y;
                    originalBox.offset = toSet;
                    originalBox.size = toSetSize;

                }

            }
        }
    }

    /// <summary>
    /// Builds platform colliders for tiles equal to c_target on layer m_mainLayer + c_layer,
    /// grouped under "OWLayer" + c_target at 0.1 * c_target along z. It also puts this map object
    /// on the bground layer and tag. A box may start, and a row may extend, only at tiles whose
    /// tile above (row x + 1) is not the target, so runs follow the exposed top surface. Each
    /// merged area gets two colliders: a non-trigger strip along the top linked to an
    /// OWGroundScript, and a wider trigger below it.
    /// </summary>
    void autoMakeBGround(int c_layer, int c_target)
    {
        int i = m_mainLayer + c_layer;


        // autoMakeOWGround uses the same group name, so running either method destroys the other's
        // group for the same target.
        GameObject originalHColliders = GameObject.Find("OWLayer"  + c_target);

        if (originalHColliders)
        {
            DestroyImmediate(originalHColliders);
        }

        gameObject.layer = LayerMask.NameToLayer("bground");
        gameObject.tag = "bground";


        int[,] makedFlag = new int[m_width, m_height];
        for (int y = 0; y < m_width; y++)
        {
            for (int x = 0; x < m_height; x++)
            {
                makedFlag[y, x] = 0;
            }
        }



        int makedTest = 0;

        float deltaX = 0;
        float deltaY = 0;
        float extraY = 0;

        float mergeEsp = -0.02f;

        float oneTileWidth = m_tiledWdith;
        float oneTileHeight = m_tiledHeight;

        for (int y = 0; y < m_width; y++)
        {
            for (int x = m_height - 1; x >= 0; x--)
            {
                
                if (getTiledID(i, y, x) == c_target
                    && makedFlag[y, x] == 0
                    && getTiledID(i,y,x+1) != c_target
                    )
                {
                    
                    Debug.Log("finded a row");
                    if (makedTest > 800)
                    {
                        return;
                    }

                    makedTest++;

                    GameObject originalColider = GameObject.Find("OWLayer"+ c_target + "_" + y + "_" + x);

                    // Any object already holding this start-tile name is removed, so a fresh one
                    // receives the two new colliders.
                    DestroyImmediate(originalColider);


                    GameObject currentInNO = GameObject.Find("OWLayer" + c_target);

                    if (currentInNO == null)
                    {
                        currentInNO = new GameObject();



                        currentInNO.transform.position = transform.position + new Vector3(0, 0, 0.1f * c_target);

                        currentInNO.transform.parent = transform;

                        currentInNO.name = "OWLayer" + c_target;



                    }

                    originalColider = new GameObject();

                    originalColider.transform.position = currentInNO.transform.position;

                    originalColider.transform.parent = currentInNO.transform;

                    originalColider.name = "OWLayer"  + c_target + "_" + y + "_" + x;

                    originalColider.layer = LayerMask.NameToLayer("bground");
                    originalColider.tag = "bground";



                    // finalLeft is the top-left corner and finalRight the bottom-right corner of
                    // the area in world units; e.g. with 1x1 tiles, tile (2, 5) gives (2, 6) and
                    // (3, 5).
                    Vector2 finalLeft = new Vector2(y *oneTileWidth, x * oneTileHeight + oneTileHeight);

                    Vector2 finalRight = new Vector2(y * oneTileWidth + oneTileWidth, x * oneTileHeight);



                    makedFlag[y, x] = 1;
                    autoMake(y, x, c_target, originalColider);



                    int endY = y + 1;
                    for (; endY < m_width; endY++)
                    {

                        if (getTiledID(i, endY, x) == c_target 
                            && makedFlag[endY, x] == 0
                            &&getTiledID(i,endY,x+1) != c_target)
                        {
                            // Only the right edge moves as the row grows; the top-left corner
                            // stays fixed.
                            finalRight.x += oneTileWidth;

                           



                            makedFlag[endY, x] = 1;
                            autoMake(endY, x, c_target, originalColider);
                        }
                        else
                        {
                            endY--;


                            break;
                        }
                    }

                    if (endY >= m_width)
                    {
                        endY = m_width - 1;
                    }


                    // Rows below are merged without the top-exposure test, which marks them
                    // covered and passes them to autoMake. Lowering finalRight.y here changes only
                    // the trigger box, because the top strip overwrites its bottom edge.
                    for (int hx = x - 1; hx >= 0; hx--)
                    {
                        int makedColsum = 0;

                        for (int hy = y; hy <= endY; hy++)
                        {
                            if (getTiledID(i, hy, hx) != c_target || makedFlag[hy, hx] != 0)
                            {
                                makedColsum = 1;
                            }
                        }

                        if (makedColsum == 0)
                        {
                            for (int hy = y; hy <= endY; hy++)
                            {
                                makedFlag[hy, hx] = 1;


                                autoMake(hy, hx, c_target, originalColider);
                            }

                            finalRight.y -= oneTileHeight;
  

                        }
                        else
                        {
                            break;
                        }
                    }

                    // First collider: a strip one third of a tile tall hanging from the top edge,
                    // at least 0.1 units thick, and stored as m_ground on the added
                    // OWGroundScript.
                    BoxCollider2D BGGround = originalColider.AddComponent<BoxCollider2D>();
                    OWGroundScript owground = originalColider.AddComponent<OWGroundScript>();
                    owground.m_ground = BGGround;

                    Vector2 realLeft = finalLeft;
                    Vector2 realRight = finalRight;
                    // Example with 1x1 tiles: the bottom becomes 6 - 0.333 = 5.667. When
                    // m_tiledHeight is under 0.3, a third would be thinner than 0.1, so the bottom
                    // is set 0.1 below the top instead.
                    realRight.y = realLeft.y - m_tiledHeight / 3;
                    if (realLeft.y - realRight.y < 0.1f)
                    {
                        realRight.y = realLeft.y - 0.1f;
                    }






                    realLeft.y -= extraY;
                    realRight.y += deltaY;
                    // mergeEsp is negative, so these lines pull each side edge 0.02 inwards.
                    realLeft.x -= mergeEsp;
                    realRight.x += mergeEsp;
                    // The offset is the midpoint in x and the top minus half the height in y. The
                    // example strip spans x 2.02 to 2.98, giving offset (2.5, 5.833) and size
                    // (0.96, 0.333) before dividing by scale.
                    BGGround.offset = new Vector2((realLeft.x + (realRight.x - realLeft.x) / 2) / gameObject.transform.localScale.x, (realLeft.y - (realLeft.y - realRight.y) / 2) / gameObject.transform.localScale.y);
                    BGGround.size = new Vector2((realRight.x - realLeft.x) / gameObject.transform.localScale.x, (realLeft.y - realRight.y) / gameObject.transform.localScale.y);



                    // Second collider: a trigger from one sixth of a tile below the top down to
                    // the bottom of the merged area, a third of a tile wider than the strip on
                    // each side. The example gives x 1.687 to 3.313 and y 5.833 to 5, so offset
                    // (2.5, 5.417) and size (1.627, 0.833).
                    BGGround = originalColider.AddComponent<BoxCollider2D>();

                    realLeft = finalLeft;
                    realRight = finalRight;
                    realLeft.y = realLeft.y - m_tiledHeight / 6;
                    realLeft.y = realLeft.y;
                    realRight.y = realRight.y;
                    realLeft.x -= mergeEsp;
                    realRight.x += mergeEsp;
                    realLeft.x -= m_tiledWdith / 3;
                    realRight.x += m_tiledWdith / 3;
                    BGGround.offset = new Vector2((realLeft.x + (realRight.x - realLeft.x) / 2) / gameObject.transform.localScale.x, (realLeft.y - (realLeft.y - realRight.y) / 2) / gameObject.transform.localScale.y);
                    BGGround.size = new Vector2((realRight.x - realLeft.x) / gameObject.transform.localScale.x, (realLeft.y - realRight.y) / gameObject.transform.localScale.y);

                    BGGround.isTrigger = true;

                }

            }
        }
    }

    /// <summary>
    /// Row-only variant of autoMakeBGround. Rows are scanned from the top and columns left to
    /// right, and any unmarked tile equal to c_target starts a run. There is no test on the tile
    /// above and no growth downwards, so every row of a stack gets its own pair of colliders. The
    /// objects are put on the ground layer with the owground tag, under the same "OWLayer" +
    /// c_target group that autoMakeBGround builds.
    /// </summary>
    void autoMakeOWGround(int c_layer, int c_target)
    {
        int i = m_mainLayer + c_layer;


        GameObject originalHColliders = GameObject.Find("OWLayer" + c_target);

        if (originalHColliders)
        {
            DestroyImmediate(originalHColliders);
        }

        gameObject.layer = LayerMask.NameToLayer("ground");
        gameObject.tag = "owground";


        int[,] makedFlag = new int[m_width, m_height];
        for (int y = 0; y < m_width; y++)
        {
            for (int x = 0; x < m_height; x++)
            {
                makedFlag[y, x] = 0;
            }
        }



        int makedTest = 0;

        float deltaX = 0;
        float deltaY = 0;
        float extraY = 0;

        float mergeEsp = -0.02f;

        float oneTileWidth = m_tiledWdith;
        float oneTileHeight = m_tiledHeight;

        for (int x = m_height - 1; x >= 0; x--)
        {
            for (int y = 0; y < m_width; y++)
            {
                if (getTiledID(i, y, x) == c_target && makedFlag[y, x] == 0)
                {
                    Debug.Log("finded a row");
                    if (makedTest > 800)
                    {
                        return;
                    }

                    makedTest++;

                    GameObject originalColider = GameObject.Find("OWLayer" + c_target + "_" + y + "_" + x);

                    // Any object left with this start-tile name is removed before the new one is
                    // built.
                    DestroyImmediate(originalColider);


                    GameObject currentInNO = GameObject.Find("OWLayer" + c_target);

                    if (currentInNO == null)
                    {
                        currentInNO = new GameObject();



                        currentInNO.transform.position = transform.position + new Vector3(0, 0, 0.1f * c_target);

                        currentInNO.transform.parent = transform;

                        currentInNO.name = "OWLayer" + c_target;



                    }

                    originalColider = new GameObject();

                    originalColider.transform.position = currentInNO.transform.position;

                    originalColider.transform.parent = currentInNO.transform;

                    originalColider.name = "OWLayer" + c_target + "_" + y + "_" + x;

                    originalColider.layer = LayerMask.NameToLayer("ground");
                    originalColider.tag = "owground";



                    Vector2 finalLeft = new Vector2(y * oneTileWidth, x * oneTileHeight + oneTileHeight);

                    Vector2 finalRight = new Vector2(y * oneTileWidth + oneTileWidth, x * oneTileHeight);



                    makedFlag[y, x] = 1;
                    autoMake(y, x, c_target, originalColider);



                    // The run reuses the outer column variable y. When it stops, y names the last
                    // tile taken, so the outer loop's y++ resumes right after the run instead of
                    // re-testing absorbed tiles.
                    for (y = y + 1; (y) < m_width; y++)
                    {
                        if (getTiledID(i, y, x) == c_target && makedFlag[y, x] == 0)
                        {
                            finalRight.x += oneTileWidth;







                            makedFlag[y, x] = 1;
                            autoMake(y, x, c_target, originalColider);
                        }
                        else
                        {
                            y--;


                            break;
                        }
                    }

                    // When the run reaches the right edge, y equals m_width; clamping it to
                    // m_width - 1 lets the outer y++ end the row normally.
                    if (y >= m_width)
                    {
                        y = m_width - 1;
                    }


                    // Same collider pair as in autoMakeBGround: a top strip a third of a tile tall
                    // (at least 0.1) tied to OWGroundScript, then a wider trigger. Since no rows
                    // are merged, the trigger reaches exactly the bottom of this row.
                    BoxCollider2D BGGround = originalColider.AddComponent<BoxCollider2D>();
                    OWGroundScript owground = originalColider.AddComponent<OWGroundScript>();
                    owground.m_ground = BGGround;

                    Vector2 realLeft = finalLeft;
                    Vector2 realRight = finalRight;
                    realRight.y = realLeft.y - m_tiledHeight / 3;
                    if (realLeft.y - realRight.y < 0.1f)
                    {
                        realRight.y = realLeft.y - 0.1f;
                    }






                    realLeft.y -= extraY;
                    realRight.y += deltaY;
                    realLeft.x -= mergeEsp;
                    realRight.x += mergeEsp;
                    BGGround.offset = new Vector2((realLeft.x + (realRight.x - realLeft.x) / 2) / gameObject.transform.localScale.x, (realLeft.y - (realLeft.y - realRight.y) / 2) / gameObject.transform.localScale.y);
                    BGGround.size = new Vector2((realRight.x - realLeft.x) / gameObject.transform.localScale.x, (realLeft.y - realRight.y) / gameObject.transform.localScale.y);



                    BGGround = originalColider.AddComponent<BoxCollider2D>();

                    realLeft = finalLeft;
                    realRight = finalRight;
                    realLeft.y = realLeft.y - m_tiledHeight / 6;
                    realLeft.y = realLeft.y;
                    realRight.y = realRight.y;
                    realLeft.x -= mergeEsp;
                    realRight.x += mergeEsp;
                    realLeft.x -= m_tiledWdith / 3;
                    realRight.x += m_tiledWdith / 3;
                    BGGround.offset = new Vector2((realLeft.x + (realRight.x - realLeft.x) / 2) / gameObject.transform.localScale.x, (realLeft.y - (realLeft.y - realRight.y) / 2) / gameObject.transform.localScale.y);
                    BGGround.size = new Vector2((realRight.x - realLeft.x) / gameObject.transform.localScale.x, (realLeft.y - realRight.y) / gameObject.transform.localScale.y);

                    BGGround.isTrigger = true;

                }

            }
        }
    }

    public void updateBackground()
    {

    }

    /// <summary>
    /// Builds background layer c_l, where 0 to 3 select m_backgroundARes to m_backgroundDRes, as a
    /// grid of sprite objects under a new child named BackgroundA to BackgroundD; any earlier
    /// object with that name is destroyed. Any other c_l, or a null or empty resource, returns
    /// before anything is created. c_size is the wanted coverage as a multiple of the map size. It
    /// is raised where needed to cover the in-game screen, stored in the matching size field, and
    /// the new object is handed to the main camera's CameraConMainScript.
    /// </summary>
    public void autoMakeBackground(int c_l,Vector2 c_size)
    {
        string resToSelect = string.Empty;

        if (c_l == 0)
        {
            resToSelect = m_backgroundARes;
        }

        if (c_l == 1)
        {
            resToSelect = m_backgroundBRes;
        }

        if (c_l == 2)
        {
            resToSelect = m_backgroundCRes;
        }

        if (c_l == 3)
        {
            resToSelect = m_backgroundDRes;
        }

        if (resToSelect == null)
        {
            return;
        }
        if (resToSelect == string.Empty)
        {
            return;
        }
        if (resToSelect.Length <= 0)
        {
            return;
        }

        GameObject backgroundNO = new GameObject();

        backgroundNO.transform.position = transform.position;

        backgroundNO.transform.parent = transform;

        Vector2 bkScale = c_size;

        if (c_l == 0)
        {
            GameObject origBackgroundA = GameObject.Find("BackgroundA");

            if (origBackgroundA)
            {
                DestroyImmediate(origBackgroundA);
            }

            backgroundNO.name = "BackgroundA";

            m_backgroundASize = c_size;


            // Raises the scale so the layer spans at least the screen. E.g. a map of 40 tiles of
            // 0.5 units is 20 units wide; with a 30-unit screen and c_size.x 1, 20 < 30, so the
            // scale becomes 30 / 20 = 1.5. Larger values are kept as given.
            if (m_backgroundASize.x*m_tiledWdith*m_width < GDataClassScript.Instance.getScreenWidthInGame())
            {
                m_backgroundASize.x = GDataClassScript.Instance.getScreenWidthInGame() / (m_tiledWdith * m_width);
            }

            if (m_backgroundASize.y * m_tiledHeight * m_height < GDataClassScript.Instance.getScreenHeightInGame())
            {
                m_backgroundASize.y = GDataClassScript.Instance.getScreenHeightInGame() / (m_tiledHeight*m_height);
            }

            // The tiling loop below reads bkScale, so the adjusted size, not the raw c_size,
            // decides coverage.
            bkScale = m_backgroundASize;
            
            // The object is registered only when the main camera carries CameraConMainScript;
            // otherwise the layer is still built but not handed over.
            CameraConMainScript cameraCS = Camera.main.GetComponent<CameraConMainScript>();

            if (cameraCS)
            {
                cameraCS.setBkA(backgroundNO);
            }

        }

        if (c_l == 1)
        {
            GameObject origBackgroundB = GameObject.Find("BackgroundB");

            if (origBackgroundB)
            {
                DestroyImmediate(origBackgroundB);
            }

            backgroundNO.name = "BackgroundB";

            m_backgroundBSize = c_size;

            if (m_backgroundBSize.x * m_tiledWdith * m_width < GDataClassScript.Instance.getScreenWidthInGame())
            {
                Debug.Log("m_backgroundBSize: " + m_backgroundBSize.x);
                m_backgroundBSize.x = GDataClassScript.Instance.getScreenWidthInGame() / (m_tiledWdith * m_width);
            }
            else
            {
                Debug.Log("m_backgroundBSize1: " + m_backgroundBSize.x);
            }

            if (m_backgroundBSize.y * m_tiledHeight * m_height < GDataClassScript.Instance.getScreenHeightInGame())
            {
                m_backgroundBSize.y = GDataClassScript.Instance.getScreenHeightInGame() / (m_tiledHeight * m_height);
            }

            bkScale = m_backgroundBSize;

            CameraConMainScript cameraCS = Camera.main.GetComponent<CameraConMainScript>();

            if (cameraCS)
            {
                cameraCS.setBkB(backgroundNO);
            }

        }

        if (c_l == 2)
        {
            GameObject origBackgroundC = GameObject.Find("BackgroundC");

            if (origBackgroundC)
            {
                DestroyImmediate(origBackgroundC);
            }

            backgroundNO.name = "BackgroundC";


            m_backgroundCSize = c_size;

            if (m_backgroundCSize.x * m_tiledWdith * m_width < GDataClassScript.Instance.getScreenWidthInGame())
            {
                m_backgroundCSize.x = GDataClassScript.Instance.getScreenWidthInGame() / (m_tiledWdith * m_width);
            }

            if (m_backgroundCSize.y * m_tiledHeight * m_height < GDataClassScript.Instance.getScreenHeightInGame())
            {
                m_backgroundCSize.y = GDataClassScript.Instance.getScreenHeightInGame() / (m_tiledHeight * m_height);
            }

            bkScale = m_backgroundCSize;

            CameraConMainScript cameraCS = Camera.main.GetComponent<CameraConMainScript>();

            if (cameraCS)
            {
                cameraCS.setBkC(backgroundNO);
            }

        }

        if (c_l == 3)
        {
            GameObject origBackgroundD = GameObject.Find("BackgroundD");

            if (origBackgroundD)
            {
                DestroyImmediate(origBackgroundD);
            }

            backgroundNO.name = "BackgroundD";


            m_backgroundDSize = c_size;

            if (m_backgroundDSize.x * m_tiledWdith * m_width < GDataClassScript.Instance.getScreenWidthInGame())
            {
                m_backgroundDSize.x = GDataClassScript.Instance.getScreenWidthInGame() / (m_tiledWdith * m_width);
            }

            if (m_backgroundDSize.y * m_tiledHeight * m_height < GDataClassScript.Instance.getScreenHeightInGame())
            {
                m_backgroundDSize.y = GDataClassScript.Instance.getScreenHeightInGame() / (m_tiledHeight * m_height);
            }

            bkScale = m_backgroundDSize;

            CameraConMainScript cameraCS = Camera.main.GetComponent<CameraConMainScript>();

            if (cameraCS)
            {
                cameraCS.setBkD(backgroundNO);
            }

        }



        float startX = 0;
        float startY = 0;
        float totalY = 0;
        // Lays sprites in rows of up to 600, with at most 600 rows, starting at this object's
        // position. A row ends once its width exceeds the map width times bkScale.x, and rows stop
        // once their summed height exceeds the map height times bkScale.y.
        for (int hy = 0; hy < 600; hy++)
        {
            startX = 0;
            for (int hx = 0; hx < 600; hx++)
            {
                // If makeObjectByLid returns null, the method returns at once: the parent and any
                // sprites placed so far remain, and the final z placement below is skipped.
                GameObject draw = m_resManager.makeObjectByLid(resToSelect);

                if (draw == null)
                {
                    return;
                }

                draw.SetActive(true);

                SpriteRenderer sr = draw.GetComponent<SpriteRenderer>();



                // Scale is set before bounds are read, so sr.bounds already includes pixcelScale
                // when the sprites are spaced.
                draw.transform.localScale = new Vector3(pixcelScale, pixcelScale, 1);

                draw.transform.parent = backgroundNO.transform;

                // Sprites are centred horizontally within their cell but placed at hy times their
                // height vertically, with no half-height shift.
                Vector3 toSet = new Vector3(hx * sr.bounds.size.x + sr.bounds.size.x / 2 + transform.position.x, hy * sr.bounds.size.y + transform.position.y, transform.position.z);
                draw.transform.position = toSet;

                startX += sr.bounds.size.x;

                if (startX > m_tiledWdith * m_width * bkScale.x)
                {
                    // startY is set only when a row ends by exceeding the width. A row that uses
                    // all 600 sprites therefore adds the previous row's height, or 0 for the first
                    // row, to totalY.
                    startY = sr.bounds.size.y;
                    break;
                }
            }

            totalY += startY;

            if (totalY > m_tiledHeight * m_height * bkScale.y)
            {
                break;
            }
        }

        // The whole layer is moved along z after building: layer 0 sits 55 units from this object,
        // 1 at 60, 2 at 65 and 3 at 70.
        backgroundNO.transform.position = transform.position + new Vector3(0, 0, (c_l + 1) * 5 + 50);
    }

    /// <summary>
    /// Builder for layers 0 and 1 only. It makes each sprite itself from the texture that
    /// getTexInRes returns, instead of instantiating a resource object, and it does not remove an
    /// earlier BackgroundA or BackgroundB object.
    /// </summary>
    void autoMakeBackgroundOld(int c_l,Vector2 c_size)
    {
        string resToSelect = string.Empty;

        if (c_l == 0)
        {
            resToSelect = m_backgroundARes;
        }

        if (c_l == 1)
        {
            resToSelect = m_backgroundBRes;
        }

        if (resToSelect == null)
        {
            return;
        }
        if (resToSelect == string.Empty)
        {
            return;
        }
        if (resToSelect.Length <= 0)
        {
            return;
        }

        Texture2D toCopySp = m_resManager.getTexInRes(resToSelect);

        if (toCopySp == null)
        {
            return;
        }

        GameObject backgroundNO = new GameObject();

        backgroundNO.transform.position = transform.position;

        backgroundNO.transform.parent = transform;

        if (c_l == 0)
        {
            backgroundNO.name = "BackgroundA";

            CameraConMainScript cameraCS = Camera.main.GetComponent<CameraConMainScript>();

            if (cameraCS)
            {
                cameraCS.setBkA(backgroundNO);
            }

        }

        if (c_l == 1)
        {
            backgroundNO.name = "BackgroundB";

            CameraConMainScript cameraCS = Camera.main.GetComponent<CameraConMainScript>();

            if (cameraCS)
            {
                cameraCS.setBkB(backgroundNO);
            }

        }



        // These adjustments change only m_backgroundASize, whichever layer is built; the loop
        // below measures coverage with c_size.
        if (m_backgroundASize.x * m_tiledWdith * m_width < GDataClassScript.Instance.getScreenHeightInGame())
        {
            m_backgroundASize.x = GDataClassScript.Instance.getScreenHeightInGame() / (m_tiledWdith * m_width);

        }

        if (m_backgroundASize.y * m_tiledHeight * m_height < GDataClassScript.Instance.getScreenHeightInGame())
        {
            m_backgroundASize.y = GDataClassScript.Instance.getScreenHeightInGame() / (m_tiledHeight * m_height);
        }

        float startX = 0;
        float startY = 0;
        float totalY = 0;
        for (int hy = 0; hy < 600; hy++)
        {
            startX = 0;
            for (int hx = 0; hx < 600; hx++)
            {


                GameObject draw = new GameObject();

                SpriteRenderer sr = draw.AddComponent<SpriteRenderer>();

                Sprite copyTo = new Sprite();

                // A new Sprite is created for each cell from the full texture with a centred
                // pivot, so every cell holds its own Sprite.
                copyTo = Sprite.Create(toCopySp, new Rect(0, 0, toCopySp.width, toCopySp.height), new Vector2(0.5f, 0.5f));

                sr.sprite = copyTo;

                draw.transform.localScale = new Vector3(pixcelScale, pixcelScale, 1);

                draw.transform.parent = backgroundNO.transform;

                // Unlike autoMakeBackground, cells here are also centred vertically by adding half
                // a sprite height.
                Vector3 toSet = new Vector3(hx * sr.bounds.size.x + sr.bounds.size.x / 2 + transform.position.x, hy * sr.bounds.size.y + sr.bounds.size.y / 2 + transform.position.y, transform.position.z);
                draw.transform.position = toSet;

                startX += sr.bounds.size.x;

                if (startX > m_tiledWdith * m_width * c_size.x)
                {
                    startY = sr.bounds.size.y;
                    break;
                }
            }

            totalY += startY;

            if (totalY > m_tiledHeight * m_height * c_size.y)
            {
                break;
            }
        }

        backgroundNO.transform.position = transform.position + new Vector3(0, 0, (c_l + 1) * 5 + 50);
    }

	/// <summary>
	/// Converts a screen x in pixels to a world x for the main orthographic camera. The view height
	/// is twice orthographicSize, and the view width is that times the screen aspect. E.g. on a
	/// 1920x1080 screen with size 5, the view is 17.78 units wide, so pixel 960 maps to the
	/// camera's x and pixel 0 to 8.89 units left of it.
	/// </summary>
	private float screenXtoGame(float c_x)
	{
		float maxScrV = Camera.main.GetComponent<Camera>().orthographicSize;

		float screenW = Screen.width;
		float screenH = Screen.height;

		float gameMaxX = screenW / screenH * (maxScrV * 2);

		return (c_x/Screen.width * gameMaxX - gameMaxX/2 ) + Camera.main.GetComponent<Camera>().transform.position.x;
	}


	/// <summary>
	/// The view spans 2 * orthographicSize units vertically around the camera; e.g. with size 5 on
	/// a 1080-pixel screen, pixel 0 maps to camera y - 5 and pixel 540 to camera y.
	/// </summary>
	private float screenYtoGame (float c_y)
	{
		float maxScrV = Camera.main.GetComponent<Camera>().orthographicSize;

		

		return (c_y/Screen.height * maxScrV *2 - maxScrV ) + Camera.main.GetComponent<Camera>().transform.position.y;
	}

	/// <summary>
	/// Inverse of screenXtoGame: shifts world x so the view's left edge becomes 0, then multiplies
	/// by pixels per unit. That ratio is taken from the screen height, which matches the horizontal
	/// ratio because the view width keeps the screen aspect; e.g. size 5 on 1080 pixels gives 108
	/// pixels per unit.
	/// </summary>
	private float gameXtoScreen(float c_x)
	{
		float maxScrV = Camera.main.GetComponent<Camera>().orthographicSize;

		float screenW = Screen.width;
        float screenH = Screen.height;

		float gameMaxX = screenW / screenH * (maxScrV * 2);

		return (c_x- Camera.main.GetComponent<Camera>().transform.position.x + gameMaxX/2)*(Screen.height/(maxScrV*2));
	}


	/// <summary>
	/// Inverse of screenYtoGame: camera y minus orthographicSize maps to pixel 0, and camera y plus
	/// orthographicSize maps to Screen.height.
	/// </summary>
	private float gameYtoScreen (float c_y)
	{
		float maxScrV = Camera.main.GetComponent<Camera>().orthographicSize;


        return (c_y- Camera.main.GetComponent<Camera>().transform.position.y + maxScrV) * (Screen.height / (maxScrV * 2));
	}
}
