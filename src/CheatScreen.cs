/*
 * Lets the user cycle the customer avatar's apparel and hair accessory with arrow buttons.
 * bodyPartsID holds one selected index for each of four body parts, and reelID chooses which part
 * the main arrows change; submit advances reelID cyclically. A second pair of arrows steps through
 * the accessories array. Every change calls updateGirl, which reapplies all four parts to the
 * customer avatar fetched in showScreen, gives the part under reelID a random colour, then
 * rebuilds the body and sets the accessory. Back fades the groups out, and hideComplete dispatches
 * the main-menu event.
 */
using DeepThought;
using UnityEngine;
using System;

public class CheatScreen : FriendsScreen
{
    private const string BACKGROUND_STYLE = "DUG_compareBG";
    private static Vector2 carouselButtonSize = new Vector2(140, 140);
    private static Vector2 menuButtonSize = new Vector2(143f, 119f);
    private const string LEFT_BUTTON_STYLE = "DUG_btnMoveLeft";
    private const string RIGHT_BUTTON_STYLE = "DUG_btnMoveRight";
    private const string BLANK_STYLE_NAME = "DUG_empty";
    private const float BUTTON_GAP = 20f;

    private Rect leftButtonRect = new Rect(BUTTON_GAP, Screen.height / 2 - carouselButtonSize.y / 2, carouselButtonSize.x, carouselButtonSize.y);
    private Rect rightButtonRect = new Rect((Screen.width - (BUTTON_GAP + carouselButtonSize.x)), Screen.height / 2 - carouselButtonSize.y / 2, carouselButtonSize.x, carouselButtonSize.y);
    /// <summary>
    /// The accessory arrows sit 200 px above the screen centre, above the body-part arrows.
    /// </summary>
    private Rect leftAButtonRect = new Rect(BUTTON_GAP, Screen.height / 2 - 200, carouselButtonSize.x, carouselButtonSize.y);
    private Rect rightAButtonRect = new Rect((Screen.width - (BUTTON_GAP + carouselButtonSize.x)), Screen.height / 2 - 200, carouselButtonSize.x, carouselButtonSize.y);
    private Rect screenSize = new Rect(0, 0, Screen.width, Screen.height);

    private ComponentGroup background;
    private ComponentGroup lockedGroup;
    private ComponentGroup alreadyPurchasedGroup;
    private ComponentGroup carouselGroup;

    private string navigation = string.Empty;

    /// <summary>
    /// One selected index per body part, indexing apparelFacade.apparelItems[part]; all start at 0.
    /// </summary>
    private int[] bodyPartsID = new int[4];
    private GameItem_Avatar customer;
    private ApparelFacade apparelFacade;
    /// <summary>
    /// The body part that the main arrows change, kept in 0..3 by the submit handler.
    /// </summary>
    private int reelID;

    private String[] accessories = { "A_Aliceband", "A_Bow", "A_Butterflypin", "A_Crownpin", "A_Flowerpin1", "A_Flowerpin2", "A_Glasses", "A_Heartpin", "A_Musicnotepin", "A_Pawprintpin", "A_Starpin"};
    private int aID = 0;

    public override void init()
    {
        screenName = "CarouselScreen";
        base.init();

        apparelFacade = Facades<ApparelFacade>.Instance;
        background = createGroup("background", screenSize, BACKGROUND_STYLE);

        carouselGroup = createGroup("upgradeGroup", screenSize, BLANK_STYLE_NAME);

        carouselGroup.createButton(LEFT_BUTTON_STYLE, leftButtonRect,
            LEFT_BUTTON_STYLE, string.Empty, new ButtonSuperclass.ClickReturnFunction(onButtonPress));

        carouselGroup.createButton(RIGHT_BUTTON_STYLE, rightButtonRect,
            RIGHT_BUTTON_STYLE, string.Empty, new ButtonSuperclass.ClickReturnFunction(onButtonPress));

        carouselGroup.createButton("LEFTA", leftAButtonRect,
            LEFT_BUTTON_STYLE, string.Empty, new ButtonSuperclass.ClickReturnFunction(onButtonPress));

        carouselGroup.createButton("RIGHTA", rightAButtonRect,
            RIGHT_BUTTON_STYLE, string.Empty, new ButtonSuperclass.ClickReturnFunction(onButtonPress));
    }

    public override void onButtonPress(ButtonSuperclass btnPressed)
    {
        switch (btnPressed.name)
        {
            case "btnBack":
                // Setting navigation after hideScreen still works, because it is read in
                // hideComplete, the callback of the hide tween.
                hideScreen();
                navigation = "Back";
                break;

            case LEFT_BUTTON_STYLE:
                bodyPartsID[reelID]--;
                // Wraps from 0 to the last item of the current part.
                if (bodyPartsID[reelID] < 0) bodyPartsID[reelID] = apparelFacade.apparelItems[reelID].Length - 1;

                Debug.LogWarning(bodyPartsID[reelID]);

                updateGirl();
                break;

            case RIGHT_BUTTON_STYLE:
                bodyPartsID[reelID]++;
                // Wraps from the last item back to 0.
                if (bodyPartsID[reelID] == apparelFacade.apparelItems[reelID].Length) bodyPartsID[reelID] = 0;

                Debug.LogWarning(bodyPartsID[reelID]);

                updateGirl();
                break;

            case "LEFTA":
                aID--;
                if (aID < 0) aID = accessories.Length - 1;
                updateGirl();
                break;

            case "RIGHTA":
                aID++;
                if (aID >= accessories.Length) aID = 0;
                updateGirl();
                break;

            case "btnSubmit":
                reelID++;
                // Cycles 0, 1, 2, 3 and back to 0. It only changes which part the arrows edit and
                // does not redraw the avatar.
                if (reelID == 4) reelID = 0;
                break;
        };
    }

    public override void showScreen()
    {
        base.showScreen();

        // The customer avatar is looked up on every show; updateGirl needs it.
        customer = (GameItem_Avatar)gameSceneFacade.getGameItemReference("Avatar_Customer").Value.GameItem;

        updateGirl();

        //### FOREGROUND
        carouselGroup.currentAlpha = 0f;
        carouselGroup.move(screenSize, tweenSpeed, 1f);
        background.move(screenSize, tweenSpeed, 1f);

        doDisplayBack = true;
        doDisplaySubmit = true;

        showHud();
    }

    private void updateGirl()
    {
        for (int i = 0; i < 4; i++)
        {
            ApparelItem part = apparelFacade.apparelItems[i][bodyPartsID[i]];
            if (i == reelID)
            {
                // Only the part under reelID gets a new random colour, so every redraw, including
                // an accessory change, recolours that part again.
                part.Color = Facades<AvatarFacade>.Instance.getRandomColourForBodyPart(i);
                Debug.Log(part.materialLocation);
                Debug.Log(part.MeshName);
            }
            customer.updatePart(apparelFacade.apparelItems[i][bodyPartsID[i]], i);
        }
        // Called once after all four parts are set, so the body is rebuilt with the full
        // selection.
        customer.updateBody();
        customer.setHairAccessory(accessories[aID]);
        
    }

    public override void hideScreen()
    {
        // The callback is attached to carouselGroup's tween; the background fades out in parallel
        // without one.
        carouselGroup.move(screenSize, tweenSpeed, new DisplayObject.ReturnFunction(hideComplete), 0f);
        background.move(screenSize, tweenSpeed, 0f);
    }

    private void hideComplete()
    {
        base.hideScreen();

        switch (navigation)
        {
            case "Back":
                dispatchEvent("Salon.showMainMenu");
                break;
        }

    }
}
