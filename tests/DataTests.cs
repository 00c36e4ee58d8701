/*
 * Checks the saved data held in LocalDB's statics: values survive a save and a restart from the
 * same data folder, upgrade levels and achievement states follow their own rules, and the ground
 * texture scrolls on a renderer's own material copy. Play.Start with an existing folder stands in
 * for a new process reading earlier saves.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 19-20: saved data and its rules, and the texture scroll.</summary>
public class DataTests {

    [Fact]
    public void SavedDataIsKeptAcrossStartsAndClearForgetsIt() {
        string dir = Play.Start();
        LocalDB.gold = 5;
        LocalDB.goldNoConsume = 9;
        LocalDB.destroyMotoNum = 3;
        LocalDB.destroyPoliceCarNum = 2;
        LocalDB.runDistance = 12.5f;
        LocalDB.isGravitySensor = false;
        LocalDB.hasAttackingMoto = true;
        LocalDB.addReinforcedCoin( 1 );
        LocalDB.save();
        // Fresh statics and the same folder, so every value below has to come back from disk.
        Play.Start( dir );
        Assert.Equal( 5, LocalDB.gold );
        Assert.Equal( 9, LocalDB.goldNoConsume );
        Assert.Equal( 3, LocalDB.destroyMotoNum );
        Assert.Equal( 2, LocalDB.destroyPoliceCarNum );
        Assert.Equal( 12.5f, LocalDB.runDistance );
        Assert.False( LocalDB.isGravitySensor );
        Assert.True( LocalDB.hasAttackingMoto );
        Assert.Equal( 1, LocalDB.getReinforcedCoinRank( 1 ) );
        // Clear alone touches only memory; the save and restart show that the cleared defaults
        // reach the disk too, and that tilt control defaults to on.
        LocalDB.Clear();
        LocalDB.save();
        Play.Start( dir );
        Assert.Equal( 0, LocalDB.gold );
        Assert.True( LocalDB.isGravitySensor );
    }

    [Fact]
    public void UpgradeLevelsAreBitMasksPerMoto() {
        Play.Start();
        LocalDB.addReinforcedCoin( 2 );
        LocalDB.addReinforcedCoin( 2 );
        // One entry per moto; two one-step upgrades on moto 2 give the mask 3 (bits 1 and 2),
        // which reads back as rank 2.
        Assert.Equal( new[] { 0, 0, 3 }, LocalDB.reinforcedCoinList );
        Assert.Equal( 2, LocalDB.getReinforcedCoinRank( 2 ) );
        LocalDB.addReinforcedCoin( 1, 3 );
        // With an explicit level the calls at 3 and then 9 leave the entry at 8 with rank 0, so
        // the rank is not simply the count of set bits.
        LocalDB.addReinforcedCoin( 1, 9 );
        Assert.Equal( 8, LocalDB.reinforcedCoinList[ 1 ] );
        Assert.Equal( 0, LocalDB.getReinforcedCoinRank( 1 ) );
        LocalDB.addReinforcedScore( 0 );
        LocalDB.addReinforcedScore( 0, 2 );
        Assert.Equal( 1, LocalDB.getReinforcedScoreRank( 0 ) );
        LocalDB.addReinforcedNitrogen( 0 );
        LocalDB.addReinforcedNitrogen( 0 );
        LocalDB.addReinforcedNitrogen( 0 );
        Assert.Equal( 3, LocalDB.getReinforcedNitrogenRank( 0 ) );
        // A moto that was never upgraded reads rank 0.
        Assert.Equal( 0, LocalDB.getReinforcedNitrogenRank( 4 ) );
    }

    [Fact]
    public void AchievementStatusOnlyRisesAndUnlockedOnesSortFirst() {
        Play.Start();
        LocalDB.saveAchievement( 9, 1 );
        LocalDB.saveAchievement( 4, 1 );
        // Achievements with status 1 come first, 4 before 9, and the untouched ones follow in
        // index order.
        Assert.Equal( new[] { 4, 9, 0, 1 }, LocalDB.achievementsStatusList.GetRange( 0, 4 ).ConvertAll( a => a.index ) );
        LocalDB.saveAchievement( 4, 2 );
        LocalDB.saveAchievement( 4, 1 );
        // Saving a lower status leaves a higher one in place.
        Assert.Equal( 2, LocalDB.getAchievementStatus( 4 ) );
        // Once 4 is at status 2, 9 with status 1 sorts ahead of it.
        Assert.Equal( 9, LocalDB.achievementsStatusList[ 0 ].index );
    }

    [Fact]
    public void NewAchievementsAreCountedOnTheFirstRead() {
        string dir = Play.Start();
        LocalDB.saveAchievement( 4, 1 );
        LocalDB.saveAchievement( 5, 1 );
        LocalDB.save();
        // Reset without starting the menu, so this is the first read after loading and both saved
        // status-1 achievements count as new.
        Play.Reset( dir );
        Assert.Equal( 2, LocalDB.hasNewAchievements );
    }

    [Fact]
    public void TextureOffsetScrollsWithTimeOnTheRenderersOwnMaterial() {
        Play.Start();
        GameObject prefab = (GameObject)Resources.Load( GameScene.GROUND_PREFAB );
        GameObject ground = (GameObject)Object.Instantiate( prefab );
        AnimationUV uv = ground.GetComponent<AnimationUV>();
        Play.Run( "wait 1" );
        // Reading materials makes the renderer's own copies; after one second the offset equals
        // one second of the y rate.
        Vector2 offset = ground.renderer.materials[ uv.materialIndex ].GetTextureOffset( uv.textureName );
        Assert.Equal( uv.uvAnimationRate.y, offset.y, 3 );
        // The prefab's shared material keeps a zero offset, so the scroll never wrote to the
        // shared copy.
        Assert.Equal( 0, prefab.renderer.sharedMaterial.GetTextureOffset( uv.textureName ).y );
    }
}
