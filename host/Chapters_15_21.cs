// Chapters 15-21: each chapter's own prefabs and fields (snails, bugs, ladybirds, spiders and webs,
// letters to collect, butterflies). Creatures that berries fly past carry a trigger circle.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene_Builder
{
    /// <summary>
    /// A creature prefab, made once: blank art, its tag, its script T (set up by `set`) and, when
    /// berries flying past hit it, a trigger circle.
    /// </summary>
    static GameObject Creature<T>(string name, string tag, float radius = 0, Action<T> set = null) where T : Component
    {
        return Prefab(name, go =>
        {
            go.tag = tag;
            go.AddComponent<Image>().sprite = new Sprite(name);
            go.AddComponent<Animator>();
            T script = go.GetComponent<T>();
            if (script == null)
                script = go.AddComponent<T>();
            if (set != null)
                set(script);
            if (radius > 0)
            {
                CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
                circle.radius = radius;
                circle.isTrigger = true;
            }
            return go;
        });
    }

    /// <summary>
    /// The three ladybirds (health 2; "isBorn" calls Born_LadyBird as the clip's event does) and the
    /// spots above the board they fly in from, as Chap_17 and Chap_19 bind them.
    /// </summary>
    static void LadyBird_Fields(GameObject go, Control_Matrix_Script chap)
    {
        GameObject[] birds = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            birds[i] = Creature<LadyBird_Script>("LadyBird_" + (i + 1), "LadyBird", 20, bird =>
            {
                bird.heath = 2;
                bird.GetComponent<Animator>().AddEvent("isBorn", "Born_LadyBird");
            });
            Bind(chap, "_LadyBird_" + (i + 1), birds[i]);
            Bind(chap, "Pos_" + (i + 1), Spot(go, i, 3));
        }
        foreach (GameObject bird in birds)
            for (int i = 0; i < 3; i++)
                Bind(bird.GetComponent<LadyBird_Script>(), "_LadyBird_" + (i + 1), birds[i]);
    }

    /// <summary>The spider (health 2) and the web it spins.</summary>
    static GameObject Spider(out GameObject wel)
    {
        wel = Creature<Animator>("Wel", "Wel");
        GameObject web = wel;
        return Creature<Spider_Script>("Spider", "Spider", 20, spider =>
        {
            spider.heath = 2;
            spider._Wel = web;
        });
    }

    /// <summary>Spot Pos_(i+1) of count, in a row above the board (world units), where creatures fly in from.</summary>
    static GameObject Spot(GameObject go, int i, int count)
    {
        return Obj("Pos_" + (i + 1), go.transform, (i - (count - 1) / 2f) * 3, 5);
    }

    static void Chapter_15_Fields(GameObject go, Chap_15 chap)
    {
        chap._Snail = Creature<Snail_Script>("Snail", "Snail");
    }

    static void Chapter_16_Fields(GameObject go, Chap_16 chap)
    {
        chap._Bugs = Small("Bug");
    }

    static void Chapter_17_Fields(GameObject go, Chap_17 chap)
    {
        LadyBird_Fields(go, chap);
    }

    static void Chapter_18_Fields(GameObject go, Chap_18 chap)
    {
        chap._Spider = Spider(out chap._Wel);
    }

    static void Chapter_19_Fields(GameObject go, Chap_19 chap)
    {
        LadyBird_Fields(go, chap);
        chap._Spider = Spider(out chap._Wel);
    }

    /// <summary>Letters on berries (Char) fly to a board of B, E, R, R, Y slots; a slot is filled by its letter's tag.</summary>
    static void Chapter_20_Fields(GameObject go, Chap_20 chap)
    {
        chap._ico_Char = Small("Char");
        // The flying letters are chapter 14's letter prefabs (one prefab per name).
        chap.Char_B = Letter("B");
        chap.Char_E = Letter("E");
        chap.Char_R = Letter("R");
        chap.Char_Y = Letter("Y");
        chap.Board_Mission = Prefab("Board_Letters", board =>
        {
            board.AddComponent<Image>();
            string word = "BERRY";
            for (int i = 0; i < word.Length; i++)
            {
                GameObject slot = Obj("Letter_" + word[i], board.transform, (i - 2) * 80, 0);
                slot.tag = "Char_" + word[i];
                Char_Berry_Script script = slot.AddComponent<Char_Berry_Script>();
                script.Normal = new Sprite("Letter_" + word[i]);
                script.Unline = new Sprite("Letter_" + word[i] + "_Unline");
                Obj("Sprite", slot.transform).AddComponent<SpriteRenderer>().sprite = script.Normal;
            }
            return board;
        });
    }

    static void Chapter_21_Fields(GameObject go, Chap_21 chap)
    {
        for (int i = 0; i < 4; i++)
            Bind(chap, "Pos_" + (i + 1), Spot(go, i, 4).transform);
        chap._ButterFly = Small("Butterfly");
    }
}
