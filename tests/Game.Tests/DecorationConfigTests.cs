/*
 * Checks that DecorationConfig.Init, run on a fresh engine, loads the whole game catalogue: twenty
 * decorations by name with their type paths and counts, plus per-package type lists with icon
 * names.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The decoration catalogue is parsed from "name,begin,total,free[,path]" and "type,icon" entries.</summary>
public class DecorationConfigTests
{
    [Fact]
    public void The_game_catalogue_has_every_decoration()
    {
        Engine.Reset();
        var config = new GameObject("config").AddComponent<DecorationConfig>();
        config.Init();

        Assert.Equal(20, config.Decorations.Count);
        Assert.Equal("flavor", config.Decorations["cupcake_flavor"].typePath);
        Assert.Equal("model", config.Decorations["sundae_model"].typePath);
        Assert.Equal(13, config.Decorations["fruit"].totalCount);
        Assert.Equal(4, config.DecorationTypes[DecorationConfig.m_packageIcecream].Count);
        // Each package's types form an ordered list, so [3] is the yogurt package's fourth entry.
        Assert.Equal("btn_spoon", config.DecorationTypes[DecorationConfig.m_packageYogurt][3].iconName);
    }
}
