/*
 * Shows a 3D carousel of items for the current carousel mode, drawn by a prefab that showScreen
 * loads and instantiates and that is destroyed once the hide tween ends. showScreen reads the
 * mode's item array from the game controller facade, places one object per slot and starts at the
 * middle index. The arrow buttons step currentIndex with wraparound, and updateCarousel turns the
 * carousel and refreshes the lock, price and progress displays. In free-style mode, selecting a
 * locked item buys it with the player's score. Otherwise select and back set a navigation string
 * that hideComplete acts on after the HUD hides, updating avatars and dispatching Salon events.
 */
using DeepThought;
using UnityEngine;
using System.Collections.Generic;
using System;

public class CarouselScreen : FriendsScreen
{
    private const string BACKGROUND_STYLE = "DUG_compareBG";

    private static Vector2 carouselButtonSize = new Vector2(140,140);
    private static Vector2 menuButtonSize = new Vector2(143f,119f);

    private const string LEFT_BUTTON_STYLE = "DUG_btnMoveLeft";
    private const string RIGHT_BUTTON_STYLE = "DUG_btnMoveRight";
    private const string BLANK_STYLE_NAME = "DUG_empty";

    private const float BUTTON_GAP = 20f;

    /// <summary>
    /// Reset in setLocksbasedOnItem and set true only for a locked free-style item; it decides
    /// whether purchaseGrp is visible.
    /// </summary>
    bool doDisplayPurchaseNumber = false;
    bool hasUserPurchasedItems = false;
    /// <summary>
    /// Remembers whether the pointer was over an arrow on the last frame, so the rollover sound
    /// plays once on entry and not every frame.
    /// </summary>
    bool lastFrameOverScreenHud = false;

    /// <summary>
    /// Centred horizontally and 10 px above the bottom edge: with a bar height of 110, y is
    /// Screen.height - 120.
    /// </summary>
    private Rect bar_ONSCREEN = new Rect(Screen.width / 2 - (colBarWidth/2), Screen.height - colBarHeight - 10, colBarWidth, colBarHeight);
    /// <summary>
    /// Same x, but y is pushed 195 px lower than the on-screen rect (Screen.height + 75), which
    /// leaves the bar fully below the screen.
    /// </summary>
    private Rect bar_OFFSCREEN = new Rect(Screen.width / 2 - (colBarWidth/2), Screen.height - colBarHeight - 10 - 5 + 200, colBarWidth, colBarHeight);

    /// <summary>
    /// The arrows sit flush against the left and right screen edges and are vertically centred,
    /// each 140x140.
    /// </summary>
    private Rect leftButtonRect     = new Rect(0, Screen.height/2 - carouselButtonSize.y/2, carouselButtonSize.x, carouselButtonSize.y);
    private Rect rightButtonRect    = new Rect(Screen.width - carouselButtonSize.x, Screen.height/2 - carouselButtonSize.y/2, carouselButtonSize.x, carouselButtonSize.y);
    private Rect screenSize = new Rect(0,0,Screen.width, Screen.height);
    /// <summary>
    /// A 200x200 invisible (blank-style) button over the screen centre, so clicking the front item
    /// selects it.
    /// </summary>
    private Rect middleSelectButtonRect = new Rect(Screen.width / 2 - 100, Screen.height / 2 - 100, 200, 200);

    private ComponentGroup foreground;
    private ButtonSuperclass btnCollected;
    private ButtonSuperclass btnLock;
    private ButtonSuperclass btnMiddleSelect;
    private ButtonSuperclass btnLeftArrow;
    private ButtonSuperclass btnRightArrow;
    private NumberComponent purchaseGrp;
    private ColorPaletteComponent barGrp;
    private XofYComponent progressGrp;

    private const int colBarWidth = 378;
    private const int colBarHeight = 110;

    private Rect lockButtonRect_ONSCREEN;
    private Rect lockButtonRect_OFFSCREEN;

    GameObject carouselPrefab;
    GameObject carouselPrefabInstance;

    GameObject carousel;
    GameObject carouselCameraObject;
    GameObject carouselPlane;

    Carousel carouselScript;
    Camera carouselCamera;

    Texture2D backgroundTexture;
    RenderTexture carouselRenderTexture;
    private string navigation = string.Empty;
    /// <summary>
    /// Overwritten in showScreen with the length of the mode's item array; it drives the index
    /// wraparound.
    /// </summary>
    private int numberOfItems = 18;

    /// <summary>
    /// Indexes carouselItems and is kept in 0..numberOfItems-1 by the wraparound in onButtonPress.
    /// </summary>
    private int currentIndex;

    private List<CarouselItem> carouselItems;

    public override void init()
    {
        
        screenName = "AccessoryCarousel";
        base.init();

        carouselItems = new List<CarouselItem>();

        foreground = createGroup("foregroundGroup", screenSize, BLANK_STYLE_NAME);

        btnLeftArrow = foreground.createButton(LEFT_BUTTON_STYLE, leftButtonRect, 
            LEFT_BUTTON_STYLE, string.Empty, new ButtonSuperclass.ClickReturnFunction(onButtonPress));
        btnRightArrow = foreground.createButton(RIGHT_BUTTON_STYLE, rightButtonRect, 
            RIGHT_BUTTON_STYLE, string.Empty, new ButtonSuperclass.ClickReturnFunction(onButtonPress));

        foreground.setVisiblity(true);

        barGrp = new ColorPaletteComponent();
        addComponentGroup(barGrp);
        barGrp.parentScreen = this;

        barGrp.init("colourGrp", bar_OFFSCREEN, string.Empty, SKIN_PATH, "DUG_colourBarBG");

        btnCollected = scoreGrp.createButton("btnCollected", new Rect(10f, 10f, 127f, 133f), 
                    "DUG_itemCount", string.Empty, null);

        purchaseGrp = new NumberComponent();
        addComponentGroup(purchaseGrp);
        // The price display is placed at the bottom-right with a 10 px margin; in free style,
        // update makes it follow actionGrp's position each frame.
        purchaseGrp.init("purchaseGrp", this, action_OFFSCREEN, SKIN_PATH, BLANK_STYLE_NAME);
        purchaseGrp.area = new Rect( (Screen.width - 133 - 10), (Screen.height - 111 - 10), 133, 111);
        doDisplayPurchaseNumber = false;

        progressGrp = new XofYComponent();
        addComponentGroup(progressGrp);
        progressGrp.init("progressGrp", this, score_OFFSCREEN, SKIN_PATH, BLANK_STYLE_NAME);
        progressGrp.area = new Rect(10f, 10f, 127f, 133f);

        //Add buttons for the lock and the middle select

        lockButtonRect_ONSCREEN = new Rect(centreX - 64, centerY - 64, 128, 128);
        // The off-screen rect is twice the size and centred on the same point, so hideLock makes
        // the lock grow as it tweens away.
        lockButtonRect_OFFSCREEN = new Rect(centreX - 128, centerY - 128, 256, 256);

        btnLock = createButton("btnLock", lockButtonRect_ONSCREEN,
            "CAF_lock", string.Empty, null);
            
        // The lock starts fully transparent; it becomes visible only when showLock tweens it in
        // for a locked item.
        btnLock.currentAlpha = 0f;
        btnLock.isLocked = true;

        btnMiddleSelect = createButton("btnMiddleSelect", middleSelectButtonRect,
            BLANK_STYLE_NAME, string.Empty, new ButtonSuperclass.ClickReturnFunction(onButtonPress));

        reset();
    }

    public override void showScreen()
    {
        base.showScreen();

        foreground.currentAlpha = 0f;
        // Alpha is set to 0 first so the move to alpha 1 fades the arrows in.
        foreground.move(screenSize, tweenSpeed, 1f);

        //Load carousel camera and carousel themself
        carouselPrefab = (GameObject)Resources.Load("CarouselPrefab");
        // A fresh copy is made on every show; hideComplete destroys it, so the carousel objects
        // never outlive the screen.
        carouselPrefabInstance = (GameObject)Instantiate(carouselPrefab);

        //Need a far away starting pos so it doesn't accidentally render to one of the cameras!
        carouselPrefabInstance.transform.position = new Vector3(0, 1000, 0);

        // The carousel, its camera and the backing plane are found among the prefab's direct
        // children by exact name.
        for (int i = 0; i < carouselPrefabInstance.transform.childCount; i++)
        {
            GameObject child = carouselPrefabInstance.transform.GetChild(i).gameObject;

            switch (child.name)
            {
                case "Carousel":
                    carousel = child;
                    break;
                case "CarouselCamera":
                    carouselCameraObject = child;
                    break;

                case "Plane":
                    carouselPlane = child;
                    break;
            }
        }

        carouselScript = carousel.GetComponent<Carousel>();
        // The camera list is refreshed so that the newly instantiated CarouselCamera can be
        // selected by name.
        gameSceneFacade.CameraManager.RefreshCameraList();
        gameSceneFacade.CameraManager.Select("CarouselCamera");

        
        // Items are looked up by the mode string, such as "Hairs", "Lipstick" or "Accessories".
        CarouselItem[] items = gameControllerFacade.carouselItems[gameControllerFacade.carouselMode];

        numberOfItems = items.Length;

        // Starts at the middle item: 18 items give index 9, and 7 items give index 3.
        currentIndex = numberOfItems / 2;

        // The colour bar is parked off-screen on every show and slides in only in Hairs mode.
        barGrp.containingBox = bar_OFFSCREEN;
        barGrp.updatePalette(gameControllerFacade.hairPalette);

        if (gameControllerFacade.carouselMode == "Hairs")
        {
            showBar();
        }

        if (gameControllerFacade.carouselMode == "Lipstick")
        {
            carouselPlane.active = false;
        }
        else
        {
            carouselPlane.active = true;
        }

        // The slot count must be set before the loop below places objects into those slots.
        carouselScript.changeNumberOfSlots(numberOfItems);

        // Cleared so that repeated shows do not append to the items of an earlier visit.
        carouselItems.Clear();

        int slotIndex = 0;

        foreach (CarouselItem item in items)
        {
            carouselItems.Add(item);

            //instantiate
            GameObject instance = item.createGameObject();
            // 18 items give 20 degrees per slot, 7 items 51.43.
            instance.transform.eulerAngles = new Vector3(0f, slotIndex * (360f / numberOfItems), 0f);
            // The slot index matches the item's position in carouselItems, which CurrentItem
            // relies on.
            carouselScript.placeObjectAt(instance, slotIndex);

            if (gameControllerFacade.carouselMode == "Hairs")
            {
                // Hair colours cycle through the palette with a modulo, so item slotIndex gets palette
                // entry slotIndex % numItems. With a 6-colour palette, item 7 takes colour 1.
                instance.renderer.material.SetColor("_ClothingColor", gameControllerFacade.hairPalette.getColor(slotIndex % gameControllerFacade.hairPalette.numItems));
            }
            slotIndex++;
        }

        // This must come after the loop, because CurrentItem indexes the list filled above.
        setLocksbasedOnItem(CurrentItem);
        updateNumberOfItems();

        setBackButon();
        hasUserPurchasedItems = false;

        // In free style the score and back button are shown and the timer is hidden; in a timed
        // game the timer is shown and the score is hidden.
        if (gameControllerFacade.isFreeStyle == true)
        {
            doDisplayScore = true;
            doDisplayBack = true;
            doDisplayTimer = false;
            timerGrp.containingBox = timer_OFFSCREEN;
            timerIconGrp.containingBox = score_OFFSCREEN;

        }
        else
        {
            doDisplayScore = false;
            doDisplayBack = true;
            doDisplayTimer = true;
            timerGrp.containingBox = timer_ONSCREEN;
            timerIconGrp.containingBox = score_ONSCREEN;
        }

        // The collected-items counter is shown only in free style.
        btnCollected.setVisiblity(gameControllerFacade.isFreeStyle);

        doDisplaySubmit = true;

        showHud();

        // The first turn to the middle item takes 3 seconds; arrow presses use 1 second.
        updateCarousel(3f);
        playSwooshSound();
    }

    public override void onButtonPress(ButtonSuperclass btnPressed)
    {
        // Colour buttons from the palette bar have names starting "colourChange". They recolour
        // the current item with the bar's selected palette entry and match no case in the switch
        // below.
        if (btnPressed.name.StartsWith("colourChange") == true)
        {
            Debug.Log("SCREEN SEES INDX: " + barGrp.currentButtonIndex + " for " + btnPressed.name);
            CurrentItem.gameObject.renderer.material.SetColor("_ClothingColor", gameControllerFacade.hairPalette.getColor(barGrp.currentButtonIndex));
        }

        switch (btnPressed.name) 
        {
            case "btnBack":

                if (gameControllerFacade.isFreeStyle == true){
                    AnalyticsWrapper.Custom("FreeStyle Screen", "Cross Button");
                    AnalyticsWrapper.ForceSend();
                }

                // The navigation value is read in hideComplete once the HUD has finished hiding.
                navigation = gameControllerFacade.isFreeStyle ? "Back" : "GameBack";
                hideScreen();
                break;

            // Moves the index up, wrapping from the last item to 0 (17 to 0 with 18 items). The
            // lock is hidden first, and setLocksbasedOnItem shows it again if the new item is
            // locked.
            case LEFT_BUTTON_STYLE:
                hideLock();

                currentIndex = currentIndex == numberOfItems - 1 ? 0 : currentIndex + 1;
                updateCarousel();
                playSwooshSound();
                break;

            // Moves the index down, wrapping from 0 to the last item (0 to 17 with 18 items).
            case RIGHT_BUTTON_STYLE:
                hideLock();

                currentIndex = currentIndex == 0 ? numberOfItems - 1 : currentIndex - 1;
                updateCarousel();
                playSwooshSound();
                break;

            case "btnMiddleSelect":
                selectCurrentItem();
                break;

            case "btnSubmit":
                selectCurrentItem();
                break;
        }
    }

    private void selectCurrentItem()
    {
        if (gameControllerFacade.isFreeStyle){

            // Only free style has purchasing; a locked item is bought rather than selected.
            if (CurrentItem.isLocked == true)
            {

                // If the score is below the price, an event is dispatched and nothing changes.
                if (playerDataFacade.Score < CurrentItem.money)
                {
                    dispatchEvent("Salon.carouselCantPurchase");
                    return;
                }

                Debug.Log(CurrentItem.name + " Purchased");
                AnalyticsWrapper.Custom("FreeStyle Screen", CurrentItem.name + " Purchased");

                // After a purchase the screen stays open. The item is unlocked, its price is
                // deducted, the lock and counter are refreshed, and the game is saved.
                hasUserPurchasedItems = true;
                CurrentItem.isLocked = false;
                playerDataFacade.subtractFromScore(CurrentItem.money);
                setLocksbasedOnItem(CurrentItem);
                updateNumberOfItems();
                gameSceneFacade.saveSalonGame();

                dispatchEvent("Salon.carouselPurchase");
            }
            else
            {
                // An unlocked item ends the screen with a "Select" navigation after saving.
                AnalyticsWrapper.Custom("FreeStyle Screen", "Tick Button");
                AnalyticsWrapper.ForceSend();

                gameSceneFacade.saveSalonGame();
                navigation = "Select";

                hideScreen();
            }
        }
        else
        {
            // Outside free style, selection ignores the lock state and always ends the screen.
            navigation = "GameSelect";
            hideScreen();
        }
    }

    /*					*\
    | ##		Locks		## |
    \*					*/

    private void showLock()
    {
        btnLock.move(lockButtonRect_ONSCREEN, tweenSpeed / 2f, 0.5f);
    }

    private void hideLock()
    {
        btnLock.move(lockButtonRect_OFFSCREEN, tweenSpeed / 2f, 0);
    }

    private void showBar()
    {
        barGrp.move(bar_ONSCREEN, tweenSpeed, null);
    }

    private void hideBar()
    {
        barGrp.move(bar_OFFSCREEN, tweenSpeed, null);
    }

    private void updateCarousel()
    {
        updateCarousel(1f);
    }

    private void updateCarousel(float moveTime)
    {
        // The carousel target runs opposite to currentIndex: with 18 items, index 9 gives 9, index
        // 1 gives 17, and index 0 gives 18.
        int dest = numberOfItems - currentIndex;
        carouselScript.moveToIdx(dest, moveTime);
        setLocksbasedOnItem(CurrentItem);
        updateNumberOfItems();
        // This is also reassigned every visible frame in update.
        carouselScript.currentIdx = currentIndex;
    }

    private CarouselItem CurrentItem
    {
        get
        {
            // Valid only after showScreen has filled carouselItems; before that the list is empty
            // and indexing throws.
            return carouselItems[currentIndex];
        }
    }

    private void setLocksbasedOnItem(CarouselItem carouselItem)
    {
        // Cleared on every call, so the price shows only while the current item is locked in free
        // style.
        doDisplayPurchaseNumber = false;

        if (gameControllerFacade.isFreeStyle == true && carouselItem.isLocked == true)
        {
            showLock();
            setPurchase();
            doDisplayPurchaseNumber = true;

            purchaseGrp.NumberValue = carouselItem.money;

            // setPurchase is applied first, then replaced by the locked purchase state when the
            // score cannot cover the price.
            if (playerDataFacade.Score < carouselItem.money)
            {
                setPurchaseLocked();
            }
        }
        else
        {
            // For unlocked items, or in a timed game, the lock fades out and the submit button is
            // restored.
            hideLock();
            setSubmitButon();
        }

        purchaseGrp.setVisiblity(doDisplayPurchaseNumber);
    }

    /// <summary>
    /// Counts the unlocked items for the X-of-Y display: 5 unlocked out of 18 gives X=5 and Y=18.
    /// </summary>
    private void updateNumberOfItems()
    {
        int unLocked = 0;

        foreach (CarouselItem item in carouselItems)
        {
            if (item.isLocked == false)
            {
                unLocked++;
            }
        }

        progressGrp.NumberX = unLocked;
        progressGrp.NumberY = carouselItems.Count;
    }

    public override void update(int elapsedTime) 
    {
        base.update(elapsedTime);

        // The base update runs even while hidden; everything below runs only while the screen is
        // visible.
        if (isVisible == false)
        {
            return;
        }

        carouselScript.currentIdx = currentIndex;
        foreground.update();

        if (gameControllerFacade.isFreeStyle)
        {
            // The progress and price displays copy the score and action groups' boxes, so they
            // tween together with the HUD.
            progressGrp.containingBox = scoreGrp.containingBox;
            purchaseGrp.containingBox = actionGrp.containingBox;
        }

        //### BUTTON OVER TIMER

        Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        // Input.mousePosition has its origin at the bottom-left and GUI rects at the top-left, so
        // y is flipped before the hit test.
        bool isOverLeftOrRight = btnLeftArrow.containingBox.Contains(mousePos) || btnRightArrow.containingBox.Contains(mousePos);

        if (lastFrameOverScreenHud == false && isOverLeftOrRight == true)
        {
            lastFrameOverScreenHud = true;
            playRolloverSound();
        }
        else if (lastFrameOverScreenHud == true && isOverLeftOrRight == false)
        {
            lastFrameOverScreenHud = false;
        }
    }

    public override void onGUI()
    {
        if (isVisible == false)
        {
            return;
        }
        base.onGUI();
        foreground.onGUI();
    }

    public override void hideScreen()
    {
        hideLock();
        hideBar();

        foreground.move(screenSize, tweenSpeed, 0f);
        // hideComplete runs as the callback once the HUD has finished hiding.
        hideHud(hideComplete);
    }

    private void hideComplete()
    {
        // The prefab is destroyed before refreshing the camera list, so the carousel camera drops
        // out and "MoveCam" can be selected.
        base.hideScreen();
        Destroy(carouselPrefabInstance);

        gameSceneFacade.CameraManager.RefreshCameraList();

        SalonControllerFacade salonFacade = Facades<SalonControllerFacade>.Instance;
        Facades<FriendsGameSceneFacade>.Instance.CameraManager.Select("MoveCam");

        switch (navigation)
        {
            case "Back":
                dispatchEvent("Salon.afterCarousel");
                break;

            case "GameBack":
                if (gameControllerFacade.carouselMode == "Accessories")
                    dispatchEvent("Salon.accessoryGameBack");
                else if (gameControllerFacade.carouselMode == "Lipstick")
                    dispatchEvent("Salon.lipstickGameBack");
                break;

            case "Select":

                if (gameControllerFacade.carouselMode == "Accessories")
                    salonFacade.WorkerAvatar.setHairAccessory(CurrentItem.name);
                else if (gameControllerFacade.carouselMode == "Lipstick")
                    salonFacade.WorkerAvatar.updateLipColor(gameControllerFacade.lipPalette.getColor(currentIndex));
                else if (gameControllerFacade.carouselMode == "Hairs")
                    salonFacade.WorkerAvatar.updateHairByName(CurrentItem.name, CurrentItem.gameObject.renderer.material.GetColor("_ClothingColor"));

                playSuccessSound();

                // The event name is built from the mode: Hairs gives "Salon.afterCarousel_Hairs".
                dispatchEvent("Salon." + "afterCarousel_" + gameControllerFacade.carouselMode);

                break;

            case "GameSelect":

                if (gameControllerFacade.carouselMode == "Accessories"){
                    salonFacade.SittingAvatar.setHairAccessory(CurrentItem.name);
                    salonFacade.CustomerAvatar.setHairAccessory(CurrentItem.name);
                    gameControllerFacade.currentSelectedItemA = CurrentItem.name;
                    Debug.Log("Check A - " + gameControllerFacade.currentSelectedItemA);
                    dispatchEvent("Salon.accessoryGameEnd");
                }
                else if (gameControllerFacade.carouselMode == "Lipstick"){
                    salonFacade.SittingAvatar.updateLipColor(gameControllerFacade.lipPalette.getColor(currentIndex));
                    salonFacade.CustomerAvatar.updateLipColor(gameControllerFacade.lipPalette.getColor(currentIndex));
                    // Stored one-based: index 0 becomes "Lipstick1".
                    gameControllerFacade.currentSelectedItemL = "Lipstick" + (currentIndex + 1);
                    Debug.Log("Check L - " + gameControllerFacade.currentSelectedItemL);
                    dispatchEvent("Salon.lipstickGameEnd");
                }

                break;
        }
    }

}
