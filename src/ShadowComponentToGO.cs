using UnityEngine;


/// <summary>
/// This script is an instance of a ShadowVolume
/// Add the script to a object to obtain a shadow
/// </summary>
[RequireComponent(typeof(ShadowVolume))]
public class ShadowComponentToGO : MonoBehaviour {
	
	/// <summary>
	/// Creates a shadow
	/// </summary>
	public void Start ()
	{
		// Shadow volume relevant information
		ShadowVolumeRenderer SVR = ShadowVolumeRenderer.Instance;
		// Without a renderer instance no shadow is built and the ShadowVolume stays enabled.
		if( SVR==null ) return;
		ShadowVolumeBackend backend = SVR.Backend;
		ShadowVolume stencilShadow = GetComponent<ShadowVolume>();
		
		// Create game object
		GameObject shadow = new GameObject( "Shadow" );
		shadow.layer = stencilShadow.Layer;
		// Zero local offset and identity rotation make the shadow mesh match its owner and follow
		// it.
		shadow.transform.parent = gameObject.transform;
		shadow.transform.localPosition = Vector3.zero;
		shadow.transform.localRotation = Quaternion.identity;
		
		// Assign mesh
		shadow.AddComponent<MeshFilter>().sharedMesh = stencilShadow.ShadowMesh;
		
		// Select shadow volume technique materials and create gameobject
		Material[] materials = null;
		// Simple volumes use only front and back passes. The other volumes add "Always" passes in
		// front of them. With one submesh, Unity draws the mesh once per material, so the array
		// order is the pass order.
		if( backend==ShadowVolumeBackend.StencilBuffer ) {
			if(stencilShadow.IsSimple){
				materials=new Material[] {
					stencilShadow.stencilFrontBack,
				};
			} else {
				materials=new Material[] {
					stencilShadow.stencilBackFrontAlways,
					stencilShadow.stencilFrontBack,
				};
			}
		}
		else if( backend==ShadowVolumeBackend.StencilBufferNoTwoSided ) {
			if(stencilShadow.IsSimple){
				materials=new Material[] {
					stencilShadow.stencilFront,
					stencilShadow.stencilBack,
				};
			} else {
				materials=new Material[] {
					stencilShadow.stencilBackAlways,
					stencilShadow.stencilFrontAlways,
					stencilShadow.stencilFront,
					stencilShadow.stencilBack,
				};
			}
		}
		else if( backend==ShadowVolumeBackend.AlphaChannel ) {
			if(stencilShadow.IsSimple){
				materials=new Material[] {
					stencilShadow.alphaFront,
					stencilShadow.alphaBack,
				};
			} else {
				materials=new Material[] {
					stencilShadow.alphaBackAlways,
					stencilShadow.alphaFrontAlways,
					stencilShadow.alphaFront,
					stencilShadow.alphaBack,
				};
			}
		}
		else if( backend==ShadowVolumeBackend.AlphaChannelNoBlendOp ) {
			if(stencilShadow.IsSimple){
				materials=new Material[] {
					stencilShadow.alphaFront,
					stencilShadow.alphaBackNoBlendOp,
				};
			} else {
				materials=new Material[] {
					stencilShadow.alphaBackAlways,
					stencilShadow.alphaFrontAlwaysNoBlendOp,
					stencilShadow.alphaFront,
					stencilShadow.alphaBackNoBlendOp,
				};
			}
		}
		
		// If the backend matches none of the four cases, materials remains null.
		shadow.AddComponent<MeshRenderer>().sharedMaterials = materials;
		
		// Deactivate shadow volume script to prevent duplication
		stencilShadow.enabled = false;
	}
}
