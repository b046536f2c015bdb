// Chapters 8-14: each chapter's own fields and prefabs (sale badge, blender, flower, mayonnaise,
// boxes, bag, the BERRY letters), set as the editor's inspector did.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene_Builder
{
    static void Chapter_8_Fields(GameObject go, Chap_8 chap)
    {
        chap.Sale_Ico = Prefab("Sale", sale =>
        {
            sale.AddComponent<Image>().sprite = new Sprite("Sale");
            sale.AddComponent<Animator>();
            sale.AddComponent<Sale_Script>().txtPercent = Label("Txt_Percent", sale.transform, "");
            return sale;
        });
    }

    static void Chapter_9_Fields(GameObject go, Chap_9 chap)
    {
        chap._Blender = Small("Blender");
        chap._Berry_ICO = Small("Berry_ICO");
        chap._Particle_1 = Small("Particle_1");
        chap._Particle_2 = Small("Particle_2");
    }

    static void Chapter_10_Fields(GameObject go, Chap_10 chap)
    {
        chap._Flower = Prefab("Flower", flower =>
        {
            flower.AddComponent<Image>().sprite = new Sprite("Flower");
            flower.AddComponent<Animator>();
            flower.AddComponent<Flower_Script>();
            return flower;
        });
    }

    static void Chapter_11_Fields(GameObject go, Chap_11 chap)
    {
        chap._Mayonaise = Small("Mayonnaise");
    }

    static void Chapter_12_Fields(GameObject go, Chap_12 chap)
    {
        chap.Box_1 = new Sprite("Box_1");
        chap.Box_2 = new Sprite("Box_2");
        chap.Box_3 = new Sprite("Box_3");
        chap.Box_4 = new Sprite("Box_4");
        chap._tile1 = new Sprite("Tile_1");
        chap._tile2 = new Sprite("Tile_2");
        chap.Certificate_Berry = Small("Certificate");
        // The closing clip's event sends the full box off to the mission board.
        chap.Box_Full = Prefab("Box_Full", box =>
        {
            box.AddComponent<Image>().sprite = new Sprite("Box_Full");
            box.AddComponent<Animator>().AddEvent("is_Closed", "Action_Move_Top");
            box.AddComponent<Box_Full_Script>();
            return box;
        });
    }

    static void Chapter_13_Fields(GameObject go, Chap_13 chap)
    {
        chap._Bag = Small("Bag");
    }

    /// <summary>Each letter: tag Char_X, and a child drawn Normal or Unline that shows the letter.</summary>
    static void Chapter_14_Fields(GameObject go, Chap_14 chap)
    {
        chap._Char_B = Letter("B");
        chap._Char_E = Letter("E");
        chap._Char_R = Letter("R");
        chap._Char_Y = Letter("Y");
    }

    static GameObject Letter(string letter)
    {
        return Prefab("Char_" + letter, go =>
        {
            go.tag = "Char_" + letter;
            Char_Berry_Script script = go.AddComponent<Char_Berry_Script>();
            script.Normal = new Sprite("Char_" + letter + "_Normal");
            script.Unline = new Sprite("Char_" + letter + "_Unline");
            Text face = Label("Face", go.transform, letter);
            face.gameObject.AddComponent<SpriteRenderer>().sprite = script.Normal;
            return go;
        });
    }
}
