using UnityEngine;
public static partial class Scene_Builder
{
    static void Chapter_1_Fields(GameObject go, Chap_1 chap) { chap.icon_buzz = Small("Icon_Buzz"); }
}
