/*
 * Recolours every vertex each frame with the same |sin| time waves as ColorChanger, but
 * phase-shifted by each vertex's local distance from the mesh origin. As a result, colour bands
 * ripple outward across the mesh.
 */
using UnityEngine;

public class ColorChangerVertex : MonoBehaviour
{
    Mesh mesh;
    Color[] meshColors;

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        meshColors = new Color[mesh.vertices.Length];
    }

    void Update()
    {
        //让每个顶点的颜色根据其位置独立更新
        for (int i = 0; i < meshColors.Length; i++)
        {
            float pos = mesh.vertices[i].magnitude;
            //让颜色基于Time生成
            float r = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad + pos));
            float g = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 0.45f + pos));
            float b = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 1.2f + pos));
            Color meshColor = new Color(r, g, b);
            meshColors[i] = meshColor;
        }
        mesh.colors = meshColors;
    }
}
