/*
 * Asset data for one purchasable car: display text and logo, money and gem prices, body and wheel
 * IDs with a body color asset, a level, and three 0..1 tuning values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Car", menuName = "Galbevo/Create car")]
public class CarObject : ScriptableObject
{
    [Header("Main settings")]
    public string Name = "New car";
    public string Caption = string.Empty;

    public Sprite Logo;
    public int MoneyCost = 1000;
    public int GemCost = 0;

    [Header("Base look")]
    public int BodyID = 0;
    public ColorObject BodyColor;

    [Header("Car settings")]
    [Range(0, 1)]
    public float SettingsControl = 0.8f;
    [Range(0, 1)]
    public float SettingsEngine = 0.8f;
    [Range(0, 1)]
    public float SettingsSpeed = 0.8f;

    public int Level = 0;

    public int WheelsID = 1;


}
