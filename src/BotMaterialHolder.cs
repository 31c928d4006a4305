/*
 * Holds the bot's renderers; reading BotMaterials also schedules this component's removal ten
 * seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotMaterialHolder : MonoBehaviour
{
    [Header("Drag in every renderer from the bot here!")]
    [SerializeField]
    List<Renderer> botMaterials;

    public List<Renderer> BotMaterials { get { Destroy(this, 10f); return botMaterials; } }

}
