/*
 * Colors a networked object's renderer by its owner's room index, using a ColorPerPlayer palette
 * that Awake finds once and keeps in a static field for every instance; OnPhotonInstantiate
 * applies it.
 */
using ExitGames.Client.Photon;
using ExitGames.UtilityScripts;
using UnityEngine;

public class ColorPerPlayerApply : Photon.PunBehaviour
    {
    static private ColorPerPlayer colorPickerCache;

    private Renderer rendererComponent;

    public void Awake()
        {
        if (ColorPerPlayerApply.colorPickerCache == null)
            {
            ColorPerPlayerApply.colorPickerCache = FindObjectOfType<ColorPerPlayer>();
            }
        if (ColorPerPlayerApply.colorPickerCache == null)
            {
            // weird condition of editor play but not connected and Online component not disabled.
            enabled = false;
            }

        if (this.photonView.isSceneView)
            {
            enabled = false; // this does not need a color
            }

        this.rendererComponent = GetComponent<Renderer>();
        }

    public override void OnPhotonInstantiate(PhotonMessageInfo info)
        {
        ApplyColor();
        }

    public void ApplyColor()
        {
        if (photonView.owner == null)
            {
            return;
            }
        // The owner's room index indexes Colors directly, so the palette must hold an entry for
        // every index in use.
        this.rendererComponent.material.color = ColorPerPlayerApply.colorPickerCache.Colors[photonView.owner.GetRoomIndex()];
        }
    }
