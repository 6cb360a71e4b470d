/*
 * Passes each render of this tile to a planar reflection and a water component, so both can react
 * to the camera drawing it. The components are looked up on the parent, or on the tile itself when
 * there is no parent.
 */
using UnityEngine;
namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterTile : MonoBehaviour
    {
        public PlanarReflection reflection;
        public WaterBase waterBase;

        // Use this for initialization
        public void Start ()
        {
            AcquireComponents();
        }

        void AcquireComponents () {

            // Lookup only fills references left unassigned, and either may stay null if the
            // component is absent.
            if(!reflection) {
                reflection = transform.parent ? transform.parent.GetComponent<PlanarReflection>() : transform.GetComponent<PlanarReflection>() ;
            }

            if(!waterBase) {
                waterBase = transform.parent ? transform.parent.GetComponent<WaterBase>() : transform.GetComponent<WaterBase>() ;
            }
        }

        public void OnWillRenderObject()
        {
            // Each component is told about the render only if it was found.
            if (reflection) {
                reflection.WaterTileBeingRendered (transform, Camera.current);
            }

            if(waterBase) {
                waterBase.WaterTileBeingRendered (transform, Camera.current);
            }
        }
    }
}
