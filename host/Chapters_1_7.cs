// Chapters 1-7: each chapter's own fields and prefabs, called by Scene_Builder.Chapter(n).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene_Builder
{
    /// <summary>
    /// Fills the fields of chapters 1 to 7 with the sprites and prefabs each one uses. Sprites
    /// makes a numbered run of sprites from 1 up; for example, Sprites("Track", 3) gives Track_1,
    /// Track_2 and Track_3, and a count of 0 gives an empty array. Each Chapter_N_Fields either
    /// assigns such sprites in order or builds a prefab through Prefab's setup callback, which adds
    /// components and children to the new object and returns it. None of these seven reads its go
    /// argument.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite(name + "_" + (i + 1));
        return sprites;
    }

    static void Chapter_1_Fields(GameObject go, Chap_1 chap)
    {
        chap.icon_buzz = Small("Buzz");
    }

    static void Chapter_2_Fields(GameObject go, Chap_2 chap)
    {
        // Each worm board is its own prefab, and its worm count is passed as the second argument.
        chap.Board_1Worm = Board_Mission("Board_1Worm", 1);
        chap.Board_2Wrom = Board_Mission("Board_2Worm", 2);
        chap.Board_3Worm = Board_Mission("Board_3Worm", 3);
    }

    /// <summary>The bomb: an art object with Boom_Item_Script and a Text child for its count.</summary>
    static void Chapter_3_Fields(GameObject go, Chap_3 chap)
    {
        chap._Boom = Prefab("Bomb", bomb =>
        {
            bomb.AddComponent<Image>().sprite = new Sprite("Bomb");
            bomb.AddComponent<Animator>();
            // Label gives the bomb a Text child with empty text, and that child is bound to the
            // script's txtTimeDown field.
            Bind(bomb.AddComponent<Boom_Item_Script>(), "txtTimeDown", Label("Txt_Time", bomb.transform, ""));
            return bomb;
        });
        // The sprites are assigned in order, so Track_1 goes to _BackGround_1 and Track_3 to
        // _BackGround_3.
        Sprite[] track = Sprites("Track", 3);
        chap._BackGround_1 = track[0];
        chap._BackGround_2 = track[1];
        chap._BackGround_3 = track[2];
    }

    /// <summary>The water panel (its first child the rising water), the water lines and their drops.</summary>
    static void Chapter_4_Fields(GameObject go, Chap_4 chap)
    {
        chap.Panel_Water = Prefab("Panel_Water", panel =>
        {
            panel.AddComponent<Image>();
            // Water_Image is the only child added, so it is the panel's first child.
            Art("Water_Image", panel.transform);
            return panel;
        });
        chap.Water_Line = Small("Water_Line");
        chap.ico_Water = Small("Drop");
        Sprite[] bar = Sprites("WaterBar", 3);
        chap.BackGround_WaterBar_1 = bar[0];
        chap.BackGround_WaterBar_2 = bar[1];
        chap.BackGround_WaterBar_3 = bar[2];
    }

    static void Chapter_5_Fields(GameObject go, Chap_5 chap)
    {
        chap._Background = Small("BackGround_Snow");
    }

    /// <summary>The belt's eight sprites and the apple (tag Apple, no berry script).</summary>
    static void Chapter_6_Fields(GameObject go, Chap_6 chap)
    {
        // Sprite bel[k] is named Bel_(k+1) and goes to the field with that name.
        Sprite[] bel = Sprites("Bel", 8);
        chap.Bel_1 = bel[0];
        chap.Bel_2 = bel[1];
        chap.Bel_3 = bel[2];
        chap.Bel_4 = bel[3];
        chap.Bel_5 = bel[4];
        chap.Bel_6 = bel[5];
        chap.Bel_7 = bel[6];
        chap.Bel_8 = bel[7];
        chap.Apple = Prefab("Apple", apple =>
        {
            apple.tag = "Apple";
            apple.AddComponent<Image>().sprite = new Sprite("Apple");
            return apple;
        });
    }

    /// <summary>The cake with Cake_Script and its three strawberries, and the strawberry that flies to it.</summary>
    static void Chapter_7_Fields(GameObject go, Chap_7 chap)
    {
        chap._Cake = Prefab("Cake", cake =>
        {
            cake.AddComponent<Image>().sprite = new Sprite("Cake");
            Cake_Script script = cake.AddComponent<Cake_Script>();
            GameObject[] dau = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The three strawberries sit 10 up at x -20, 0 and 20, because i - 1 runs -1, 0,
                // 1.
                dau[i] = Obj("Dau_" + (i + 1), cake.transform, (i - 1) * 20, 10);
                dau[i].AddComponent<SpriteRenderer>().sprite = new Sprite("Dau");
            }
            script.dau_1 = dau[0];
            script.dau_2 = dau[1];
            script.dau_3 = dau[2];
            return cake;
        });
        chap._StrawBerry_Anim = Small("StrawBerry");
    }
}
