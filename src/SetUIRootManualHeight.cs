/*
 * Holds the 640x960 design size, fields for the device size and a UIRoot reference.
 */
using UnityEngine;

public class SetUIRootManualHeight : MonoBehaviour
{
    private float standard_width = 640f;
    private float standard_height = 960f;

    private float device_width;
    private float device_height;

    private UIRoot root;
}
