/*
 * Tints the whole mesh one colour each frame, with each channel being |sin| of level time at its
 * own rate. The colour is shifted by a third of the object's distance from the world origin, so
 * objects in different places cycle out of step.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    Mesh mesh;
    Color[] meshColors;

    void Start()
    {
        //获取mesh
        mesh = GetComponent<MeshFilter>().mesh;
        //初始化颜色数组
        meshColors = new Color[mesh.vertices.Length];
    }

    void Update()
    {
        //影响颜色的因子,获取物体的半径长度
        float pos = transform.position.magnitude / 3;
        //让颜色基于Time生成
        float r = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad + pos));
        float g = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 0.45f + pos));
        float b = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 1.2f + pos));
        Color meshColor = new Color(r, g, b);
        //让所有顶点的颜色统一
        for (int i = 0; i < meshColors.Length; i++)
        {
            meshColors[i] = meshColor;
        }
        //赋值给mesh.colors,物体的纹理会根据顶点颜色属性进行变化
        mesh.colors = meshColors;
    }
}
