using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The decoration catalogue is parsed from "name,begin,total,free[,path]" and "type,icon" entries.</summary>
public class DecorationConfigTests
{
    [Fact]
    public void Init_parses_the_catalogue()
    {
        Engine.Reset();
        var config = new GameObject("config").AddComponent<DecorationConfig>();
        config.m_decorationsStr = ["candy,2,11,6", "slushy_cup,1,12,6,cup"];
        config.m_commonTypeStr = ["candy,btn_candy", "sprinkle,btn_sprinkle"];
        config.Init();

        var candy = config.Decorations["candy"];
        Assert.Equal(("candy", 2, 11, 6, "candy"), (candy.typeName, candy.beginIndex, candy.totalCount, candy.freeCount, candy.typePath));
        var cup = config.Decorations["slushy_cup"];
        Assert.Equal(("slushy_cup", 1, 12, 6, "cup"), (cup.typeName, cup.beginIndex, cup.totalCount, cup.freeCount, cup.typePath));
        Assert.Equal(2, config.Decorations.Count);

        var common = config.DecorationTypes[DecorationConfig.m_packageCommon];
        Assert.Equal(new[] { "candy", "sprinkle" }, common.ConvertAll(t => t.typeName));
        Assert.Equal(new[] { "btn_candy", "btn_sprinkle" }, common.ConvertAll(t => t.iconName));
        Assert.Empty(config.DecorationTypes[DecorationConfig.m_packageSlushy]);
        Assert.Equal(6, config.DecorationTypes.Count);
    }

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
        Assert.Equal("btn_spoon", config.DecorationTypes[DecorationConfig.m_packageYogurt][3].iconName);
    }
}
