/*
 * Checks the collection screen end to end: saved dragon states set each icon's sprite, label and
 * clickability, the page buttons turn grey at either end, and a clicked icon zooms into a full
 * view that a click closes again.
 */
using System.Collections.Generic;
using System.Linq;
using ObveZa.Scene.CollectionList;
using UnityEngine;
using Xunit;

public class CollectionTests
{
    /// <summary>
    /// Sums up an icon as its sprite name, comment text and whether its collider takes clicks.
    /// </summary>
    private static string Icon(int n)
    {
        CollectionIcon icon = Play.Get<CollectionIcon>("Icon" + n);
        return icon.sprite.spriteName + " " + icon.comment.text + " " + icon.collider.enabled;
    }

    private static void AssertButton(string name, bool on)
    {
        CollectionPageTransition button = Play.Get<CollectionPageTransition>(name);
        Assert.Equal(on, button.collider.enabled);
        // A usable button is white with its collider on; at a page end it is grey and off.
        Assert.Equal(on ? Color.white : Color.gray, button.sprite[0].color);
    }

    [Fact]
    public void CollectionShowsSavedStatesTurnsPagesAndZoomsAMetDragon()
    {
        Play.Boot();
        // Appearance gives the _1 sprite and 未達成, Clear the _2 sprite and クリア!!; the third icon,
        // with no saved state, shows dragon_0_1, an empty label and no collider.
        CollectionManager.UpdateCollectionData(new Dictionary<string, CollectionManager.ReleaseStateus>
        {
            { "dragon_1", CollectionManager.ReleaseStateus.Appearance },
            { "dragon_2", CollectionManager.ReleaseStateus.Clear },
            { "dragon_10", CollectionManager.ReleaseStateus.Appearance },
        });
        Play.Open("Collection");
        Assert.Equal("1", Play.Get<UILabel>("Page").text);
        Assert.Equal("dragon_1_1 未達成 True", Icon(1));
        Assert.Equal("dragon_2_2 クリア!! True", Icon(2));
        Assert.Equal("dragon_0_1  False", Icon(3));
        AssertButton("LeftButton", false);
        AssertButton("RightButton", true);

        Engine.Send(Play.Find("Icon1"), "OnClick");
        Engine.Frame();
        GameObject view = Play.Find("ScreenView");
        // One frame in, the view is still under half size and Aster is gone; 30 more frames bring
        // it to full size.
        Assert.True(view.transform.localScale.x < 0.5f);
        Assert.Null(Play.Find("Aster"));
        Engine.Frames(30);
        Assert.Equal(Vector3.one, view.transform.localScale);
        Assert.Equal("dragon_1_1", Play.Get<UISprite>("ScreenView/Character").spriteName);
        // A click on the view shrinks it away over 30 frames and brings Aster back.
        Engine.Send(view, "OnClick");
        Engine.Frames(30);
        Assert.Null(Play.Find("ScreenView"));
        Assert.NotNull(Play.Find("Aster"));

        Engine.Send(Play.Find("RightButton"), "OnClick");
        // Page 2's fourth icon shows dragon_10 in its Appearance state.
        Assert.Equal("dragon_10_1 未達成 True", Icon(4));
        Engine.Send(Play.Find("RightButton"), "OnClick");
        Engine.Send(Play.Find("RightButton"), "OnClick");
        Assert.Equal("4", Play.Get<UILabel>("Page").text);
        AssertButton("LeftButton", true);
        AssertButton("RightButton", false);
        // On the last page only the first three icons stay active.
        Assert.Equal(new[] { "Icon1", "Icon2", "Icon3" }, Play.All("CollectionManager")[0].GetComponent<CollectionManager>()
            .icon.Where(icon => icon.gameObject.activeSelf).Select(icon => icon.name));
        Assert.Equal(0, Engine.Exceptions);
    }
}
