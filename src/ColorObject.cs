/*
 * Asset data for a paint option: the color with 0..1 gloss and metal values, plus its gem, money
 * and energy prices and a level.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "New Color", menuName = "Galbevo/Create color")]
public class ColorObject : ScriptableObject
{
    public Color color;
    [Range(0, 1)]
    public float Glossy;
    [Range(0, 1)]
    public float Metallic;

    public int GemCost = 0;
    public int Level = 0;
    public int MoneyCost = 800;
    public int EnergyCost = 1;
}
