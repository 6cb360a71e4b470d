// Stand-ins for the Standard Assets water renderers: they keep the tile and camera they are handed and render nothing.
using UnityEngine;

namespace UnityStandardAssets.Water;

public class WaterRenderer : MonoBehaviour
{
    public Transform tile;
    public Camera tileCamera;

    public void WaterTileBeingRendered(Transform tr, Camera currentCam)
    {
        tile = tr;
        tileCamera = currentCam;
    }
}

public class PlanarReflection : WaterRenderer;

public class WaterBase : WaterRenderer;
