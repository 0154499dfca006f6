using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out bot display names from a fixed list of 40. Each name given is remembered in a static
/// list shared by all callers, until Clear empties it.
/// </summary>
public class NamesTool
{
    private static List<string> usednames = new List<string>();

    /// <summary>
    /// Draws random names up to 20 times, looking for one not yet used. If every try hits a used
    /// name, the last draw is returned anyway, so repeats become likely once most names are taken.
    /// </summary>
    public static string GetBotName(bool noused = true)
    {
        string[] bot_names =
        {
            "Chubs",
            "Mimi",
            "Cat",
            "Biscuit",
            "Catwoman",
            "Skinny Minny",
            "Rambo",
            "Psycho",
            "Kit-Kat",
            "Darling",
            "Pickle",
            "Goldilocks",
            "Twinkie",
            "Sunny",
            "Bossy",
            "Chico",
            "Captain Crunch",
            "Spicy",
            "Cottonball",
            "Rumplestiltskin",
            "Terminator",
            "Twiggy",
            "Pork Chop",
            "Bud",
            "Muffin",
            "Sleeping Beauty",
            "Daffodil",
            "Snickers",
            "Goblin",
            "Pretty Lady",
            "Sweet 'n Sour",
            "Raindrop",
            "Candy",
            "French Fry",
            "Filly Fally",
            "Cutie Pie",
            "Chuckles",
            "Baby Carrot",
            "Bubble Butt",
            "Rosebud"
        };

        string ret = string.Empty;

        int i = 0;
        do
        {
            ret = bot_names[UnityEngine.Random.Range(0, bot_names.Length)];
            i++;
        } while (usednames.Contains(ret) && i < 20);


        // Every returned name is recorded, even a repeat, so the list grows on each call until
        // Clear.
        usednames.Add(ret);

        return ret;
    }

    public static void Clear()
    {
        usednames.Clear();
    }
}
