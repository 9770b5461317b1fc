using System;
using System.Linq;
using Game.Battle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class CombatTests
{
    private readonly ITestOutputHelper output;
    public CombatTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Explore()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        var sb = new System.Text.StringBuilder();
        game.Type("ItemAdd RP 100");
        game.Wait(0.1f);
        Dump(main.researchPage.transform, 0, sb, 3);
        System.IO.File.WriteAllText("/tmp/h8scratch/dump.txt", sb.ToString());
    }

    private static System.Collections.Generic.List<Component> Comps(GameObject g) => (System.Collections.Generic.List<Component>)typeof(GameObject).GetField("components", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(g);
    private static void Dump(Transform t, int depth, System.Text.StringBuilder sb, int max)
    {
        sb.AppendLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (off)") + " [" + string.Join(",", Comps(t.gameObject).Select(c => c.GetType().Name)) + "]"
            + string.Concat(Comps(t.gameObject).OfType<Text>().Select(x => " '" + x.text + "'")));
        if (depth >= max) return;
        foreach (Transform c in t) Dump(c, depth + 1, sb, max);
    }
}
