/*
 * A UI graphic that draws nothing because its mesh is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alpha0Image:Graphic
{
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		// Clearing leaves zero vertices, so no geometry is rendered.
		vh.Clear();
	}
}
