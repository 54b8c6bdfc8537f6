/*
 * Runs a market screen where the player browses boards of three types, wears and necklaces in a
 * scroll list and compares their stats. From there the player can buy an item with coins or event
 * medals, upgrade an owned board with coins and material items, or equip an owned item. BringIn
 * and the tab presses set mItemType and call CreateItemList, which rebuilds the list and picks
 * mSelectedItem; UpdateStatus then redraws the name, prices, gauges and buttons from that
 * selection. Buying and upgrading each pass through a yes/no dialog: OnButtonPressed raises
 * mIsBuyQuestion or mIsUpgradeQuestion, and OnDialogFinish acts on the answer through the nested
 * Purchase or the UpgradeProccess coroutine. mIsPressedInFrame is cleared in LateUpdate and
 * rejects further presses in a frame once a handled press has set it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メニュー：マーケット
/// </summary>
public class Menu_Market : Menu_CustomChild {
  #region define
  /// <summary>
  /// Sub menu name that OnBack boots to return to character selection.
  /// </summary>
  const string MENU_CHARACTERSELECT = "Menu_CharacterSelect";
  #endregion

  #region public
  /// <summary>
  /// List holding one UI item per displayed board, wear or necklace; CreateItemList clears and
  /// refills it whenever the tab changes.
  /// </summary>
  public BRIMEVO_ScrollList Scroll = null;
  public OutlineText Name = null;
  public OutlineText BoadLevel = null;
  /// <summary>
  /// The _001 gauges compare the surfer's whole capability now against the capability with the
  /// selected item swapped in, while the _002 gauges below compare the equipment pieces themselves.
  /// </summary>
  public UI_StatusGauge Speed_001 = null;
  public UI_StatusGauge Accel_001 = null;
  public UI_StatusGauge Turn_001 = null;
  public UI_StatusGauge Trick_001 = null;
  public UI_StatusGauge Speed_002 = null;
  public UI_StatusGauge Accel_002 = null;
  public UI_StatusGauge Turn_002 = null;
  public UI_StatusGauge Trick_002 = null;
  /// <summary>
  /// Price text for the selected item; UpdateStatus clears it first and fills it only when a
  /// purchase or upgrade cost is shown.
  /// </summary>
  public OutlineText Coin = null;
  public OutlineText Medal = null;
  public BRIMEVO_Button BuyAtCoin = null;
  public BRIMEVO_Button BuyAtMedal = null;
  public BRIMEVO_Button Upgrade = null;
  public BRIMEVO_Button Equip = null;
  /// <summary>
  /// Price groups are reparented under the amount locators below and are active only when their
  /// amount is positive.
  /// </summary>
  public GameObject CoinGroup = null;
  public GameObject MedalGroup = null;
  /// <summary>
  /// Layout anchors: when two elements are visible they go to L and R, and a single element goes to
  /// C; the button locators follow the same rule.
  /// </summary>
  public Transform AmountLocator_L = null;
  public Transform AmountLocator_C = null;
  public Transform AmountLocator_R = null;
  public Transform ButtonLocator_L = null;
  public Transform ButtonLocator_C = null;
  public Transform ButtonLocator_R = null;
  /// <summary>
  /// Entry i shows MaterialItemType (i + 1), so the array order must follow that enum starting from
  /// value 1; GetMaterialItemPosition also needs at least one entry.
  /// </summary>
  public GameObject[] MaterialItems = null;
  /// <summary>
  /// Parent of the tab buttons; SetTab passes it to TutorialManager.SetButtons.
  /// </summary>
  public Transform Tab = null;
  public BRIMEVO_Button ShortBoard = null;
  public BRIMEVO_Button LongBoard = null;
  public BRIMEVO_Button BodyBoard = null;
  public BRIMEVO_Button Necklace = null;
  public BRIMEVO_Button Wear  = null;
  /// <summary>
  /// Marker that UpdateStatus reparents under the button of the current tab.
  /// </summary>
  public Transform TabCursor  = null;
  /// <summary>
  /// Exactly one of these two backgrounds is active, chosen by the selected item's IsEvent flag.
  /// </summary>
  public GameObject StatusBackground  = null;
  public GameObject StatusBackground_Event  = null;
  #endregion

  #region private
  /// <summary>
  /// Last scroll state requested through SetScroll; SetEnable applies it again because the scroll's
  /// enabled state also depends on IsEnable.
  /// </summary>
  private bool mIsScroll;
  /// <summary>
  /// Set when a press has been handled and cleared in LateUpdate, so later presses in the same
  /// frame return false.
  /// </summary>
  private bool mIsPressedInFrame;
  /// <summary>
  /// True while the buy dialog is open; it blocks button presses and tells OnDialogFinish which
  /// question was answered.
  /// </summary>
  private bool mIsBuyQuestion;
  /// <summary>
  /// Pending purchase built by the BuyAt buttons and consumed by OnDialogFinish on a YES answer.
  /// </summary>
  private Purchase mPurchase;
  /// <summary>
  /// Current tab category; it selects which list CreateItemList builds and which tab button
  /// UpdateStatus disables.
  /// </summary>
  private ItemType mItemType;
  /// <summary>
  /// Selected list entry; null when the list is empty, in which case UpdateStatus stops after the
  /// tab visuals.
  /// </summary>
  private BRIMEVO_ScrollListItem mSelectedItem;
  private bool mIsUpgradeQuestion;
  /// <summary>
  /// Item captured when the upgrade question is asked, so the answer applies to that item even if
  /// the selection is read again later.
  /// </summary>
  private Object mTargetItem;
  /// <summary>
  /// True while UpgradeProccess runs; it blocks input until the result dialog has closed.
  /// </summary>
  private bool mIsInUpgradeProccess;
  #endregion

  #region define function
  /// <summary>
  /// タブを有効/無効設定
  /// </summary>
  public void SetTab(bool iIs) {
    TutorialManager.SetButtons(Tab, iIs);
  }
  /// <summary>
  /// スクロールのアイテムを有効/無効設定
  /// </summary>
  public void SetScrollItem(bool iIs) {
    TutorialManager.SetButtons(Scroll, iIs);
  }

  /// <summary>
  /// スクロールの座標を取得
  /// </summary>
  public Vector3 GetScrollPosition() {
    return Scroll.transform.position;
  }
  /// <summary>
  /// Tabの座標を取得
  /// </summary>
  public Vector3 GetTabPosition() {
    return Tab.position;
  }
  /// <summary>
  /// 速さの座標を取得
  /// </summary>
  public Vector3 GetSpeedPosition() {
    return Speed_001.transform.position;
  }
  /// <summary>
  /// 強化ボタンの座標を取得
  /// </summary>
  public Vector3 GetUpgradePosition() {
    return Upgrade.transform.position;
  }
  /// <summary>
  /// 素材アイテムボタンの座標を取得
  /// </summary>
  public Vector3 GetMaterialItemPosition() {
    // Reads the first material entry, so MaterialItems must not be empty.
    return MaterialItems[0].transform.position;
  }

  /// <summary>
  /// スクロールをセット
  /// </summary>
  public void SetScroll(bool iIs) {
    // The scroll is enabled only when this menu is not in a sub menu, is enabled, and scrolling
    // was requested; turning it off also stops any motion in progress.
    mIsScroll = iIs;
    if (!mIsScroll) {
      Scroll.Stop();
    }
    Scroll.SetEnabled(!IsSubMenu() && IsEnable() && mIsScroll);
  }

  /// <summary>
  /// 有効にする固有処理
  /// iEnable : true = 有効化, false = 無効化
  /// </summary>
  public override void SetEnable(bool iEnable, bool iIsBlind) {
    base.SetEnable(iEnable, iIsBlind);
    // Runs after the base call so the enable check inside SetScroll sees the new state.
    SetScroll(mIsScroll);
  }

  /// <summary>
  /// Custom画面終了
  /// Pivotに戻す
  /// </summary>
  public override void Terminate() {
    // Refreshes the surfer model from its real equipment, replacing the market preview, then
    // rebinds the camera with a zero offset over 0.3, undoing the 0.39 x offset set in BringIn.
    base.Terminate();
    var aCharacterSelectController = ST_Singleton<CharacterSelectController>.GetInstance();
    aCharacterSelectController.UpdateSurfer();
    // ピボットをキャラに戻す
    var aCameraController = ST_Singleton<CameraController>.GetInstance();
    aCameraController.Bind(aCharacterSelectController.CameraLocator, Vector3.zero, Quaternion.identity, 0.3f);
  }
  /// <summary>
  /// ステータス更新.
  /// </summary>
  public override void UpdateStatus() {
    base.UpdateStatus();
    // Nothing is drawn until the menu has booted.
    if (!IsBoot()) {
      return;
    }
    // ゲーム情報
    var aGame = ST_Singleton<Game>.GetInstance();
    // ゲームプレイヤー
    var aGamePlayer = ST_Singleton<GamePlayer>.GetInstance();
    // カスタマイズコントローラ
    var aCharacterSelectController = ST_Singleton<CharacterSelectController>.GetInstance();

    // The current tab's button is disabled and the others are enabled, so only a different tab can
    // be pressed; ItemType.NONE enables all five.
    ShortBoard.SetEnable(mItemType != ItemType.SHORT);
    LongBoard.SetEnable(mItemType != ItemType.LONG);
    BodyBoard.SetEnable(mItemType != ItemType.BODY);
    Necklace.SetEnable(mItemType != ItemType.NECKLACE);
    Wear.SetEnable(mItemType != ItemType.COSTUME);
    // With ItemType.NONE no case matches and the cursor keeps its previous parent.
    switch (mItemType) {
      case ItemType.SHORT:
        TabCursor.parent = ShortBoard.transform;
        break;
      case ItemType.LONG:
        TabCursor.parent = LongBoard.transform;
        break;
      case ItemType.BODY:
        TabCursor.parent = BodyBoard.transform;
        break;
      case ItemType.NECKLACE:
        TabCursor.parent = Necklace.transform;
        break;
      case ItemType.COSTUME:
        TabCursor.parent = Wear.transform;
        break;
    }
    // Resets the local transform after reparenting so the cursor sits on the new tab's origin.
    TabCursor.localPosition = Vector3.zero;
    TabCursor.localScale = Vector3.one;

    // An empty list leaves only the tab visuals updated.
    if (mSelectedItem == null) {
      return;
    }

    // 選択中の情報
    BRIMEVO_ButtonGroup aButtonGroup = mSelectedItem.GetComponent<BRIMEVO_ButtonGroup>();
    var aParameter = aButtonGroup.GetParameter<Object>();
    // 自分
    Surfer aSurfer = aGamePlayer.GetCurrentSurfer();
    // 能力
    Capability aCapability = aSurfer.GetCapability();
    // 比較用の能力
    Capability aTmpCapability = new Capability(aCapability);
    // アンロックされているか？
    bool aIsUnlocked = false;
    // 装備（買っているかどうか）
    bool aIsBuy = false;
    // 装備（現在装備しているかどうか）
    bool aIsEquip = false;
    // アップグレード可能か
    bool aIsUpgrade = false;
    // アップグレード表示か
    bool aIsUpgradeViewMode = false;
    // Coin
    int aCoin = 0;
    // Medal
    int aMedal = 0;

    // Default material display showing the owned count against a requirement of 000 in white; for
    // example, 5 owned gives "005/\n000". Board upgrades overwrite this below.
    for (int i = 0; i < MaterialItems.Length; i++) {
      OutlineText aText = MaterialItems[i].GetComponent<OutlineText>();
      MaterialItemType aMaterialItemType = (MaterialItemType)(i + 1);
      aText.Text = string.Format("{0:000}/\n{1:000}", aGamePlayer.GetMaterialItem(aMaterialItemType), 0);
      aText.BaseColor = Color.white;
    }

    // ボード
    if (aParameter != null && aParameter.GetType() == typeof(Board)) {
      Board aBoard = (Board)aParameter;
      Board aEquipBoard = aCapability.GetBoard();
      var aLevel = aBoard.GetLevel();
      // For a locked or maxed board the current level stands in for the next one, so the gauges
      // show no change and the price read below is the current level's price, which matches the
      // price Purchase.Entry charges for a locked board.
      var aNextLevel = (!aBoard.IsUnlocked() || aBoard.IsMaxLevel()) ? aBoard.GetLevel() : aBoard.GetNextLevel();
      StatusBackground.SetActive(!aBoard.IsEvent);
      StatusBackground_Event.SetActive(aBoard.IsEvent);
      aIsUnlocked = aBoard.IsUnlocked();
      aIsBuy = aIsUnlocked;
      aIsEquip = (aEquipBoard.ID == aBoard.ID);
      // aIsUpgrade only means the board is owned and below max level; IsUpgradableBoard also
      // requires enough coins and materials, and it decides whether the upgrade button is enabled.
      aIsUpgrade = (aIsUnlocked && !aBoard.IsMaxLevel());
      aIsUpgradeViewMode = IsUpgradableBoard(aBoard);

      Name.Text = aBoard.GetName();
      BoadLevel.Text = "-----------";
      // Example: a locked board shows its current level price as the purchase cost; an owned board
      // below max shows the next level's price as the upgrade cost; a maxed board gives 0, which
      // hides the price groups.
      aCoin = (!aBoard.IsMaxLevel()) ? aNextLevel.Price : 0;
      aMedal = (!aBoard.IsMaxLevel()) ? aNextLevel.EventMedal : 0;

      // Shows each material requirement of the next level in red when it is short; for example,
      // owning 3 of a type that needs 5 shows "003/\n005" in red. If a type appears twice in the
      // list, the last entry wins.
      if (aIsUpgrade) {
        for (int i = 0; i < MaterialItems.Length; i++) {
          OutlineText aText = MaterialItems[i].GetComponent<OutlineText>();
          if (aIsUpgrade) {
            MaterialItemType aMaterialItemType = (MaterialItemType)(i + 1);
            int aAmount = 0;
            foreach (var aItem in aNextLevel.MaterialItems) {
              if (aItem.MaterialItemType == aMaterialItemType) {
                aAmount = aItem.MaterialItemAmount;
              }
            }
            aText.Text = string.Format("{0:000}/\n{1:000}", aGamePlayer.GetMaterialItem(aMaterialItemType), aAmount);
            aText.BaseColor = aGamePlayer.GetMaterialItem(aMaterialItemType) >= aAmount ? Color.white : Color.red;
          }
        }
      }

      if (aIsUnlocked) {
        // Level display is one-based; level index 2 of 5 levels shows "03/05".
        BoadLevel.Text = string.Format("{0:00}/{1:00}", aBoard.GetLevelIndex() + 1, aBoard.Levels.Length);
      }

      aTmpCapability.SetBoard(aBoard);
      aTmpCapability.UpdateCapability();

      // Puts the selected board on the preview model.
      aCharacterSelectController.UpdateBoard(aSurfer.ID, aBoard.ID);

      // For the equipped board the gauges preview the upgrade, current level against next level;
      // otherwise they compare the equipped board's current level against the selected board's
      // current level. Boards leave the trick gauge at zero.
      if (aIsEquip) {
        Speed_002.UpdateGauges(aLevel.MaxSpeed, aNextLevel.MaxSpeed, aGame.GetEquipmentSpeedMin(), aGame.GetEquipmentSpeedMax());
        Accel_002.UpdateGauges(aLevel.Acceleration, aNextLevel.Acceleration, aGame.GetEquipmentAccelMin(), aGame.GetEquipmentAccelMax());
        Turn_002.UpdateGauges(aLevel.TurnSpeed, aNextLevel.TurnSpeed, aGame.GetEquipmentTurnSpeedMin(), aGame.GetEquipmentTurnSpeedMax());
        Trick_002.UpdateGauges(0.0f, 0.0f, aGame.GetEquipmentTrickPowerMin(), aGame.GetEquipmentTrickPowerMax());
      } else {
        Board.Level aBoardLevel = aEquipBoard.GetLevel();
        Speed_002.UpdateGauges(aBoardLevel.MaxSpeed, aLevel.MaxSpeed, aGame.GetEquipmentSpeedMin(), aGame.GetEquipmentSpeedMax());
        Accel_002.UpdateGauges(aBoardLevel.Acceleration, aLevel.Acceleration, aGame.GetEquipmentAccelMin(), aGame.GetEquipmentAccelMax());
        Turn_002.UpdateGauges(aBoardLevel.TurnSpeed, aLevel.TurnSpeed, aGame.GetEquipmentTurnSpeedMin(), aGame.GetEquipmentTurnSpeedMax());
        Trick_002.UpdateGauges(0.0f, 0.0f, aGame.GetEquipmentTrickPowerMin(), aGame.GetEquipmentTrickPowerMax());
      }
    // ウエア
    } else if (aParameter != null && aParameter.GetType() == typeof(Wear)) {
      Wear aWear = (Wear)aParameter;
      Wear aEquipWear = aCapability.GetWear();
      StatusBackground.SetActive(!aWear.IsEvent);
      StatusBackground_Event.SetActive(aWear.IsEvent);
      aIsUnlocked = aWear.IsUnlocked();
      aIsBuy = aIsUnlocked;
      aIsEquip = (aEquipWear.ID == aWear.ID);

      Name.Text = aWear.GetName();
      BoadLevel.Text = "-----------";
      aCoin = aWear.Price;
      aMedal = aWear.EventMedal;

      aTmpCapability.SetWear(aWear);
      aTmpCapability.UpdateCapability();

      aCharacterSelectController.UpdateWear(aSurfer.ID, aWear.ID);

      // Compares the equipped wear against the selected wear; the trick gauge stays at zero.
      Speed_002.UpdateGauges(aEquipWear.MaxSpeed, aWear.MaxSpeed, aGame.GetEquipmentSpeedMin(), aGame.GetEquipmentSpeedMax());
      Accel_002.UpdateGauges(aEquipWear.Acceleration, aWear.Acceleration, aGame.GetEquipmentAccelMin(), aGame.GetEquipmentAccelMax());
      Turn_002.UpdateGauges(aEquipWear.TurnSpeed, aWear.TurnSpeed, aGame.GetEquipmentTurnSpeedMin(), aGame.GetEquipmentTurnSpeedMax());
      Trick_002.UpdateGauges(0.0f, 0.0f, aGame.GetEquipmentTrickPowerMin(), aGame.GetEquipmentTrickPowerMax());
      // ネックレス
    } else if (aParameter != null && aParameter.GetType() == typeof(Necklace)) {
      Necklace aNecklace = (Necklace)aParameter;
      Necklace aEquipNecklace = aCapability.GetNecklace();
      StatusBackground.SetActive(!aNecklace.IsEvent);
      StatusBackground_Event.SetActive(aNecklace.IsEvent);
      aIsUnlocked = aNecklace.IsUnlocked();
      aIsBuy = aIsUnlocked;
      aIsEquip = (aEquipNecklace.ID == aNecklace.ID);

      Name.Text = aNecklace.GetName();
      BoadLevel.Text = "-----------";
      aCoin = aNecklace.Price;
      aMedal = aNecklace.EventMedal;

      aTmpCapability.SetNecklace(aNecklace);
      aTmpCapability.UpdateCapability();

      aCharacterSelectController.UpdateNecklace(aSurfer.ID, aNecklace.ID);

      // Necklaces feed only the trick gauge, so the other three gauges are passed zeros.
      Speed_002.UpdateGauges(0, 0, aGame.GetEquipmentSpeedMin(), aGame.GetEquipmentSpeedMax());
      Accel_002.UpdateGauges(0, 0, aGame.GetEquipmentAccelMin(), aGame.GetEquipmentAccelMax());
      Turn_002.UpdateGauges(0, 0, aGame.GetEquipmentTurnSpeedMin(), aGame.GetEquipmentTurnSpeedMax());
      Trick_002.UpdateGauges(aEquipNecklace.TrickPowerRate, aNecklace.TrickPowerRate, aGame.GetEquipmentTrickPowerMin(), aGame.GetEquipmentTrickPowerMax());
    }

    // Overall capability before and after the swap; the last two arguments are fixed literals
    // here, whereas the _002 gauges take theirs from Game's equipment min and max getters.
    Speed_001.UpdateGauges(aCapability.GetMaxSpeed(), aTmpCapability.GetMaxSpeed(), 8.9f, 70f);
    Accel_001.UpdateGauges(aCapability.GetAcceleration(), aTmpCapability.GetAcceleration(), 2.45f, 14f);
    Turn_001.UpdateGauges(aCapability.GetTurnMaxSpeed(), aTmpCapability.GetTurnMaxSpeed(), 160f, 300f);
    Trick_001.UpdateGauges(aCapability.GetTrickPowerRate(), aTmpCapability.GetTrickPowerRate(), 1.5f, 4.2f);

    Coin.Text = string.Empty;
    Medal.Text = string.Empty;
    CoinGroup.gameObject.SetActive(aCoin > 0);
    MedalGroup.gameObject.SetActive(aMedal > 0);
    // Layout: both prices go to L and R, a single price goes to C. When neither is positive, the
    // medal group is still moved to C but stays inactive.
    if (aCoin > 0 && aMedal > 0) {
      CoinGroup.transform.parent = AmountLocator_L;
      MedalGroup.transform.parent = AmountLocator_R;
      CoinGroup.transform.localPosition = Vector3.zero;
      MedalGroup.transform.localPosition = Vector3.zero;
    } else if (aCoin > 0) {
      CoinGroup.transform.parent = AmountLocator_C;
      CoinGroup.transform.localPosition = Vector3.zero;
    } else {
      MedalGroup.transform.parent = AmountLocator_C;
      MedalGroup.transform.localPosition = Vector3.zero;
    }

    // Locked items show only the buy buttons, one per currency with a positive price, placed with
    // the same L/R/C rule as the prices.
    if (!aIsUnlocked) {
      Equip.gameObject.SetActive(false);
      Upgrade.gameObject.SetActive(false);
      BuyAtCoin.gameObject.SetActive(aCoin > 0);
      BuyAtMedal.gameObject.SetActive(aMedal > 0);
      if (aCoin > 0 && aMedal > 0) {
        BuyAtCoin.transform.parent = ButtonLocator_L;
        BuyAtMedal.transform.parent = ButtonLocator_R;
      } else if (aCoin > 0) {
        BuyAtCoin.transform.parent = ButtonLocator_C;
      } else {
        BuyAtMedal.transform.parent = ButtonLocator_C;
      }
      BuyAtCoin.transform.localPosition = Vector3.zero;
      BuyAtMedal.transform.localPosition = Vector3.zero;
      var aGamePlayerForEvent = ST_Singleton<GamePlayer>.GetInstance();
      if (aCoin > 0) {
        // Affordability sets both the text color and the button state; for example, a price of
        // 1500 against 1200 coins shows "1,500" in red with a disabled, greyed button.
        var aIs = aGamePlayerForEvent.GetCoin() >= aCoin;
        Coin.Text = string.Format("{0:#,0}", aCoin);
        Coin.BaseColor = (aCoin <= aGamePlayer.GetCoin()) ? Color.white : Color.red;
        BuyAtCoin.SetEnable(aIs);
        BuyAtCoin.GetComponent<BRIMEVO_Color>().SetRGB(aIs ? BRIMEVO_Button.USUALLY_COLOR : BRIMEVO_Button.DISABLE_COLOR);
      }
      if (aMedal > 0) {
        var aIs = aGamePlayerForEvent.GetEventMedal() >= aMedal;
        Medal.Text = string.Format("{0:#,0}", aMedal);
        Medal.BaseColor = (aMedal <= aGamePlayer.GetEventMedal()) ? Color.white : Color.red;
        BuyAtMedal.SetEnable(aIs);
        BuyAtMedal.GetComponent<BRIMEVO_Color>().SetRGB(aIs ? BRIMEVO_Button.USUALLY_COLOR : BRIMEVO_Button.DISABLE_COLOR);
      }
    } else {
      // Owned items hide the buy buttons and always show Equip, which is disabled and greyed when
      // the item is already equipped.
      BuyAtCoin.gameObject.SetActive(false);
      BuyAtMedal.gameObject.SetActive(false);
      Equip.gameObject.SetActive(true);
      Upgrade.gameObject.SetActive(aIsUpgrade);
      if (aIsBuy) {
        var aEquipButton = Equip.GetComponent<BRIMEVO_Button>();
        aEquipButton.SetEnable(!aIsEquip);
        aEquipButton.GetComponent<BRIMEVO_Color>().SetRGB(!aIsEquip ? BRIMEVO_Button.USUALLY_COLOR : BRIMEVO_Button.DISABLE_COLOR);
      }
      // Upgrade is shown for any owned board below max but enabled only when IsUpgradableBoard
      // passes; it takes the left slot, Equip takes the right, and the coin text shows the next
      // level's price.
      if (aIsUpgrade) {
        var aUpgradeButton = Upgrade.GetComponent<BRIMEVO_Button>();
        aUpgradeButton.SetEnable(aIsUpgradeViewMode);
        aUpgradeButton.GetComponent<BRIMEVO_Color>().SetRGB(aIsUpgradeViewMode ? BRIMEVO_Button.USUALLY_COLOR : BRIMEVO_Button.DISABLE_COLOR);
        Upgrade.transform.parent = ButtonLocator_L;
        Equip.transform.parent = ButtonLocator_R;
        Upgrade.transform.localPosition = Vector3.zero;
        Equip.transform.localPosition = Vector3.zero;
        Coin.Text = string.Format("{0:#,0}", aCoin);
        Coin.BaseColor = (aCoin <= aGamePlayer.GetCoin()) ? Color.white : Color.red;
      } else {
        Equip.transform.parent = ButtonLocator_C;
        Equip.transform.localPosition = Vector3.zero;
      }
    }

    // Marks the selected entry as selected, then lets every list item refresh its own look.
    BRIMEVO_ButtonGroup aSelectedButtonGroup = mSelectedItem.GetComponent<BRIMEVO_ButtonGroup>();
    var aSelectableItem = aSelectedButtonGroup as ISelectableItem;
    if (aSelectableItem != null) {
      aSelectableItem.SetSelected(true);
    }

    foreach (var aItem in Scroll.GetItems()) {
      BRIMEVO_ButtonGroup aButtonGroup2 = aItem.GetComponent<BRIMEVO_ButtonGroup>();
      var aSelectableItem2 = aButtonGroup2 as ISelectableItem;
      if (aSelectableItem2 != null) {
        aSelectableItem2.UpdateStatus();
      }
    }
  }

  /// <summary>
  /// ボタンが押された
  /// iButton : 押されたボタン
  /// </summary>
  public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton) {
    // Guards run in this order: scene change, termination, disabled menu, a press already handled
    // this frame, an open buy or upgrade dialog, and a running upgrade. Each one rejects the
    // press.
    var aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
    if (aSceneManager.IsChangeScene()) {
      return false;
    }
    if (IsTerminate()) {
      return false;
    }
    if (!IsEnable()) {
      return false;
    }
    if (mIsPressedInFrame) {
      return false;
    }
    if (mIsBuyQuestion) {
      return false;
    }
    if (mIsUpgradeQuestion) {
      return false;
    }
    if (mIsInUpgradeProccess) {
      return false;
    }

    // 共通選択処理
    if (OnCommonButtonPressed(iButton)) {
      mIsPressedInFrame = true;
      return true;
    }

    // Pressing a list item moves the selection: the previous item is unmarked before the new one
    // is stored and the panel is redrawn.
    var aScrollListItem = iButton.GetComponent<BRIMEVO_ScrollListItem>();
    if (aScrollListItem != null) {
      if (mSelectedItem != null) {
        BRIMEVO_ButtonGroup aButtonGroup = mSelectedItem.GetComponent<BRIMEVO_ButtonGroup>();
        var aSelectableItem = aButtonGroup as ISelectableItem;
        if (aSelectableItem != null) {
          aSelectableItem.SetSelected(false);
        }
      }
      mSelectedItem = aScrollListItem;
      UpdateStatus();
      mIsPressedInFrame = true;
      return true;
    }

    // タブ
    var aTabs = iButton as BRIMEVO_ButtonGroup;
    // Tabs are matched by scene object names ("Tabs" and each caller's name), so renaming those
    // objects breaks the tabs. Board tabs also change the surfer's board type, which BringIn reads
    // to choose the starting tab next time; the necklace and wear tabs leave the board type
    // unchanged.
    if (aTabs != null && aTabs.name == "Tabs") {
      BRIMEVO_ButtonAction aCaller = aTabs.GetCaller();
      if (aCaller.name == "ShortBoard") {
        ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer().SetBoardType(BoardType.SHORT_BOARD);
        mItemType = ItemType.SHORT;
        CreateItemList();
        UpdateStatus();
        mIsPressedInFrame = true;
        return true;
      } else if (aCaller.name == "LongBoard") {
        ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer().SetBoardType(BoardType.LONG_BOARD);
        mItemType = ItemType.LONG;
        CreateItemList();
        UpdateStatus();
        mIsPressedInFrame = true;
        return true;
      } else if (aCaller.name == "BodyBoard") {
        ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer().SetBoardType(BoardType.BODY_BOARD);
        mItemType = ItemType.BODY;
        CreateItemList();
        UpdateStatus();
        mIsPressedInFrame = true;
        return true;
      } else if (aCaller.name == "Necklace") {
        mItemType = ItemType.NECKLACE;
        CreateItemList();
        UpdateStatus();
        mIsPressedInFrame = true;
        return true;
      } else if (aCaller.name == "Ware") {
        mItemType = ItemType.COSTUME;
        CreateItemList();
        UpdateStatus();
        mIsPressedInFrame = true;
        return true;
      }
    }

    // COINで購入
    if (iButton.name == "BuyAtCoin") {
      // Uses the current selection as the item to buy.
      BRIMEVO_ButtonGroup aButtonGroup = mSelectedItem.GetComponent<BRIMEVO_ButtonGroup>();
      var aParameter = aButtonGroup.GetParameter<Object>();

      // 購入データ作成
      mPurchase = null;
      // mPurchase is cleared first so a failed Entry leaves nothing pending; after such a failure
      // the press falls through to the later name checks and finally to the base handler.
      var aPurchase = new Purchase();
      if (aPurchase.Entry(aParameter, Purchase.CashType.COIN)) {
        mPurchase = aPurchase;
        return TryBuyQuestion();
      }
    }
    // EventMedalで購入
    if (iButton.name == "BuyAtMedal") {
      BRIMEVO_ButtonGroup aButtonGroup = mSelectedItem.GetComponent<BRIMEVO_ButtonGroup>();
      var aParameter = aButtonGroup.GetParameter<Object>();

      // 購入データ作成
      mPurchase = null;
      var aPurchase = new Purchase();
      // Same flow as the coin purchase, charged in event medals.
      if (aPurchase.Entry(aParameter, Purchase.CashType.MEDAL)) {
        mPurchase = aPurchase;
        return TryBuyQuestion();
      }
    }

    // アップグレード
    if (iButton.name == "Upgrade") {
      BRIMEVO_ButtonGroup aButtonGroup = mSelectedItem.GetComponent<BRIMEVO_ButtonGroup>();
      var aParameter = aButtonGroup.GetParameter<Object>();

      // ボード
      if (aParameter != null && aParameter.GetType() == typeof(Board)) {
        // Board upgrades only; other item types fall through to the later checks.
        Board aBoard = (Board)aParameter;
        if (aBoard == null) {
          return false;
        }
        // Repeats the affordability check used for the button state, so a press with insufficient
        // coins or materials returns false.
        if (!IsUpgradableBoard(aBoard)) {
          return false;
        }
        // The flag blocks input until OnDialogFinish handles the answer, and mTargetItem pins the
        // board being asked about.
        mIsUpgradeQuestion = true;
        mTargetItem = aParameter;
        string aString = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Custom_Upgrade_Question", new object[] { aBoard.GetName() });
        ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, aString);
        return true;
      }
    }

    // 装備
    if (iButton.name == "Equip") {
      // Equipping rejects locked items with false and without setting mIsPressedInFrame. Boards
      // are stored per board type through aBoard.Type, while wear and necklace have single slots.
      Surfer aSurfer = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer();
      BRIMEVO_ButtonGroup aButtonGroup = mSelectedItem.GetComponent<BRIMEVO_ButtonGroup>();
      var aParameter = aButtonGroup.GetParameter<Object>();

      // ボード
      if (aParameter != null && aParameter.GetType() == typeof(Board)) {
        Board aBoard = (Board)aParameter;
        if (aBoard == null) {
          return false;
        }
        if (!aBoard.IsUnlocked()) {
          return false;
        }
        aSurfer.SetBoardID(aBoard.Type, aBoard.ID);
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.EQUIP);
        // ウエア
      } else if (aParameter != null && aParameter.GetType() == typeof(Wear)) {
        Wear aWear = (Wear)aParameter;
        if (aWear == null) {
          return false;
        }
        if (!aWear.IsUnlocked()) {
          return false;
        }
        aSurfer.SetWearID(aWear.ID);
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.EQUIP);
        // ネックレス
      } else if (aParameter != null && aParameter.GetType() == typeof(Necklace)) {
        Necklace aNecklace = (Necklace)aParameter;
        if (aNecklace == null) {
          return false;
        }
        if (!aNecklace.IsUnlocked()) {
          return false;
        }
        aSurfer.SetNecklaceID(aNecklace.ID);
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.EQUIP);
      }
      // Reached for any parameter type, so the panel is redrawn and the press counts as handled
      // even when nothing was equipped.
      UpdateStatus();
      mIsPressedInFrame = true;
      return true;
    }
    // Any button not matched above is passed to the base menu.
    return base.OnButtonPressed(iButton);
  }

  /// <summary>
  /// 戻る
  /// </summary>
  protected override void OnBack() {
    base.OnBack();
    // Returns to character selection and marks the frame, so a press arriving later in the same
    // frame is ignored.
    GetParent().BootSubMenu(MENU_CHARACTERSELECT, true);
    mIsPressedInFrame = true;
  }

  /// <summary>
  /// メニューを起動.
  /// </summary>
  protected override void BringIn(GameObject iResumeObject) {
    base.BringIn(iResumeObject);

    // Scrolling is requested on entry; SetScroll still keeps it off unless the menu is enabled and
    // not in a sub menu.
    SetScroll(true);
    Surfer aSurfer = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer();
    // The starting tab follows the surfer's board type and falls back to SHORT, so the necklace
    // and wear tabs are never chosen on entry.
    switch (aSurfer.GetBoardType()) {
      case BoardType.SHORT_BOARD:
        mItemType = ItemType.SHORT;
        break;
      case BoardType.LONG_BOARD:
        mItemType = ItemType.LONG;
        break;
      case BoardType.BODY_BOARD:
        mItemType = ItemType.BODY;
        break;
      default:
        mItemType = ItemType.SHORT;
        break;
    }
    CreateItemList();
    // Clears the texts set by a previous visit before UpdateStatus draws the new selection.
    Name.Text = string.Empty;
    Coin.Text = string.Empty;
    Medal.Text = string.Empty;

    var aCharacterSelectController = ST_Singleton<CharacterSelectController>.GetInstance();
    var aCameraController = ST_Singleton<CameraController>.GetInstance();
    // Shifts the camera 0.39 along x from the character locator over 0.3; Terminate binds it back
    // with a zero offset.
    aCameraController.Bind(aCharacterSelectController.CameraLocator, new Vector3(0.39f, 0, 0f), Quaternion.identity, 0.3f);

    UpdateStatus();
  }

  #endregion

  #region MonoBehaviour
  /// <summary>
  /// 起動.
  /// </summary>
  protected override void Awake() {
    // Resets every state flag so no dialog, purchase or upgrade is pending when the menu first
    // starts.
    base.Awake();

    mIsScroll = false;

    mIsPressedInFrame = false;
    mIsBuyQuestion = false;
    mPurchase = null;
    // NONE until BringIn picks a real tab.
    mItemType = ItemType.NONE;
    mSelectedItem = null;
    mIsUpgradeQuestion = false;
    mTargetItem = null;
    mIsInUpgradeProccess = false;
  }
  #endregion

  #region private function
  // 購入してよいかの確認
  private bool TryBuyQuestion() {
    // Opens the buy confirmation for the pending purchase; it returns false when there is none,
    // which makes OnButtonPressed report the press as unhandled.
    ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
    // 購入データがない
    if (mPurchase == null) {
      return false;
    }
    // The flag is raised before the dialog boots so input is blocked until OnDialogFinish runs.
    mIsBuyQuestion = true;
    string aName = string.Empty;
    // Entry sets only one item slot, so exactly one of these three checks supplies the name shown
    // in the question.
    if (mPurchase.GetBoard()) {
      aName = mPurchase.GetBoard().GetName();
    }
    if (mPurchase.GetWear()) {
      aName = mPurchase.GetWear().GetName();
    }
    if (mPurchase.GetNecklace()) {
      aName = mPurchase.GetNecklace().GetName();
    }
    string aString = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Custom_Buy_Question", new object[] { aName });
    aUIManager.BootCommonDialogYesNo(gameObject, aString);
    mIsPressedInFrame = true;
    return true;
  }

  /// <summary>
  /// ダイアログが終了した
  /// </summary>
  protected override bool OnDialogFinish(BRIMEVO_Dialog iDialog) {
    // The base class gets the dialog first; only when it does not handle it are the buy and
    // upgrade questions checked.
    if (base.OnDialogFinish(iDialog)) {
      return true;
    }
    // 購入に関する質問
    if (mIsBuyQuestion) {
      if (mPurchase != null) {
        // はいを押した
        if (iDialog.GetResult() == Button.YES && !mPurchase.IsDone()) {
          // Only a YES answer on a purchase that is not yet done spends currency. Buy saves before
          // the item is unlocked, so the second Save records the unlock and the equip that follow
          // a successful Buy; when Buy fails, nothing is unlocked or saved.
          Surfer aSurfer = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer();
          if (mPurchase.GetBoard()) {
            var aBoard = mPurchase.GetBoard();
            if (mPurchase.Buy()) {
              aBoard.SetUnlocked(true);
              aSurfer.SetBoard(aBoard.Type, aBoard);
              ST_Singleton<ST_GameData>.GetInstance().Save();
            }
          } else if (mPurchase.GetWear()) {
            var aWear = mPurchase.GetWear();
            if (mPurchase.Buy()) {
              aWear.SetUnlocked(true);
              aSurfer.SetWear(aWear);
              ST_Singleton<ST_GameData>.GetInstance().Save();
            }
          } else if (mPurchase.GetNecklace()) {
            var aNecklace = mPurchase.GetNecklace();
            if (mPurchase.Buy()) {
              aNecklace.SetUnlocked(true);
              aSurfer.SetNecklace(aNecklace);
              ST_Singleton<ST_GameData>.GetInstance().Save();
            }
          }
          // Refreshes this panel and all UI so currency displays match the new balance. The
          // purchase is dropped only on this path; after a NO answer it stays until the next Entry
          // replaces it.
          UpdateStatus();
          ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
          mPurchase = null;
        }
      }
      // The question flag is cleared whatever the answer, which lets input through again.
      mIsBuyQuestion = false;
      return true;

    // アップグレードに関する質問
    } else if (mIsUpgradeQuestion) {
      // はいを押した
      if (mTargetItem != null && iDialog.GetResult() == Button.YES) {
        // Only an exact Board type can be upgraded.
        if (mTargetItem.GetType() == typeof(Board)) {
          var aBoard = (Board)mTargetItem;
          // Affordability is checked again when the answer arrives, because balances may have
          // changed since the question was asked.
          if (aBoard != null && IsUpgradableBoard(aBoard)) {
            StartCoroutine(UpgradeProccess(aBoard));
          }
        }
      }
      mIsUpgradeQuestion = false;
      return true;
    }
    // False tells the caller this dialog was not one of this menu's questions.
    return false;
  }

  /// <summary>
  /// True only when the board is owned, below max level, has a next level, the player has at least
  /// its coin price, and every listed material is held in the required amount; for example, a price
  /// of 500 against 400 coins returns false.
  /// </summary>
  private bool IsUpgradableBoard(Board iBoard) {
    if (!iBoard.IsUnlocked()) {
      return false;
    }
    if (iBoard.IsMaxLevel()) {
      return false;
    }
    var aNextLevel = iBoard.GetNextLevel();
    if (aNextLevel == null) {
      return false;
    }
    if (ST_Singleton<GamePlayer>.GetInstance().GetCoin() < aNextLevel.Price) {
      return false;
    }
    foreach (var aMaterialItem in aNextLevel.MaterialItems) {
      var aHaveCount = ST_Singleton<GamePlayer>.GetInstance().GetMaterialItem(aMaterialItem.MaterialItemType);
      if (aHaveCount < aMaterialItem.MaterialItemAmount) {
        return false;
      }
    }
    return true;
  }

   /// <summary>
  /// アイテムリストの作成
  /// </summary>
  private void CreateItemList() {
    // Syncs the preview model to the equipment of the surfer chosen in character selection before
    // the list is rebuilt, then empties the list and resets its scroll and selection.
    ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
    var aCharacterSelectController = ST_Singleton<CharacterSelectController>.GetInstance();

    Surfer aSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(aCharacterSelectController.GetCurrentSurferID());
    aCharacterSelectController.UpdateBoard(aSurfer.GetCurrentBoardID());
    aCharacterSelectController.UpdateWear(aSurfer.GetWearID());
    aCharacterSelectController.UpdateNecklace(aSurfer.GetNecklaceID());

    Scroll.ClearItems(true);
    Scroll.SetScroll(Vector2.zero);
    mSelectedItem = null;
    int aScrollIndex = 0;
    int aCursorIndex = 0;
    // Maps the tab to a board type; the default of SHORT_BOARD is always overwritten for the three
    // board tabs.
    if (mItemType == ItemType.SHORT || mItemType == ItemType.LONG || mItemType == ItemType.BODY) {
      BoardType aBoardType = BoardType.SHORT_BOARD;
      switch (mItemType) {
        case ItemType.SHORT: aBoardType = BoardType.SHORT_BOARD; break;
        case ItemType.LONG: aBoardType = BoardType.LONG_BOARD; break;
        case ItemType.BODY: aBoardType = BoardType.BODY_BOARD; break;
      }
      var aBoards = ST_Singleton<Boards>.GetInstance().GetBoards(aBoardType);
      if (aBoards != null) {
        if (aBoards.Length > 0) {
          foreach (Board aBoard in aBoards) {
            // Items hidden from display are still listed once the player owns them.
            if (!aBoard.Display) {
              if (!aBoard.IsUnlocked()) {
                continue;
              }
            }
            UI_Board aObject = aUIManager.Create<UI_Board>("UI_Board");
            Scroll.AddItem(aObject.GetComponent<BRIMEVO_ScrollListItem>());
            aObject.SetUp(aBoard);
            // The entry matching the surfer's equipped ID becomes the selection, and its position
            // among the added items (skipped items are not counted) sets the initial scroll.
            if (aBoard.ID == aSurfer.GetBoardID(aBoardType)) {
              mSelectedItem = aObject.GetComponent<BRIMEVO_ScrollListItem>();
              aScrollIndex = aCursorIndex;
            }
            aCursorIndex++;
          }
          // Falls back to the first entry when nothing equipped matched; with no source items the
          // selection stays null.
          if (mSelectedItem == null) {
            mSelectedItem = Scroll.GetItem(0);
          }
        }
      }
    } else if (mItemType == ItemType.COSTUME) {
      var aWears = ST_Singleton<Wears>.GetInstance().GetWears();
      if (aWears != null) {
        if (aWears.Length > 0) {
          foreach (Wear aWear in aWears) {
            if (!aWear.Display) {
              if (!aWear.IsUnlocked()) {
                continue;
              }
            }
            // Same build as the board list, matched against the equipped wear ID.
            UI_Wear aObject = aUIManager.Create<UI_Wear>("UI_Wear");
            Scroll.AddItem(aObject.GetComponent<BRIMEVO_ScrollListItem>());
            aObject.SetUp(aWear);
            if (aWear.ID == aSurfer.GetWearID()) {
              mSelectedItem = aObject.GetComponent<BRIMEVO_ScrollListItem>();
              aScrollIndex = aCursorIndex;
            }
            aCursorIndex++;
          }
          if (mSelectedItem == null) {
            mSelectedItem = Scroll.GetItem(0);
          }
        }
      }
    } else if (mItemType == ItemType.NECKLACE) {
      var aNecklaces = ST_Singleton<Necklaces>.GetInstance().GetNecklaces();
      if (aNecklaces != null) {
        if (aNecklaces.Length > 0) {
          foreach (Necklace aNecklace in aNecklaces) {
            if (!aNecklace.Display) {
              if (!aNecklace.IsUnlocked()) {
                continue;
              }
            }
            // Same build as the board list, matched against the equipped necklace ID.
            UI_Necklace aObject = aUIManager.Create<UI_Necklace>("UI_Necklace");
            Scroll.AddItem(aObject.GetComponent<BRIMEVO_ScrollListItem>());
            aObject.SetUp(aNecklace);
            if (aNecklace.ID == aSurfer.GetNecklaceID()) {
              mSelectedItem = aObject.GetComponent<BRIMEVO_ScrollListItem>();
              aScrollIndex = aCursorIndex;
            }
            aCursorIndex++;
          }
          if (mSelectedItem == null) {
            mSelectedItem = Scroll.GetItem(0);
          }
        }
      }
    }
    // Scrolls the selected entry into view: the offset is (item width + spacing) × index, capped
    // at the scroll maximum and applied on negative x. For example, w = 2, m = 0.5 and index 3
    // give 7.5; with a maximum of 6 the scroll is (-6, 0).
    float w = Scroll.SizeSeconds.x;
    float m = Scroll.SpanSeconds.x;
    float Max = Scroll.GetScrollMax().x;
    float R = Mathf.Min((w + m) * aScrollIndex, Max);
    Vector2 aScroll = -Vector2.right * R;
    Scroll.SetScroll(aScroll);
  }

  /// <summary>
  /// アップグレードプロセス
  /// </summary>
  private IEnumerator UpgradeProccess(Board iBoard) {
    // The flag and the disabled scroll block input for the whole upgrade, including while the
    // result dialog is open.
    mIsInUpgradeProccess = true;
    ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
    Scroll.SetEnabled(false);
    // The next level is read before the level index moves, so coins and materials are charged at
    // that level's cost.
    var aNextLevel = iBoard.GetNextLevel();
    ST_Singleton<GamePlayer>.GetInstance().AddCoin(-aNextLevel.Price);
    foreach (var aMaterialItem in aNextLevel.MaterialItems) {
      ST_Singleton<GamePlayer>.GetInstance().AddMaterialItem(aMaterialItem.MaterialItemType, -aMaterialItem.MaterialItemAmount);
    }
    // Raising the level index is the upgrade itself; UpdateStatus then shows the new level and
    // next costs.
    iBoard.SetLevelIndex(iBoard.GetLevelIndex() + 1);
    ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.UPGRADE);
    ST_Singleton<CharacterSelectController>.GetInstance().CreateUpgradeEffect();
    UpdateStatus();
    // One second pause for the effect before the result dialog opens.
    yield return new WaitForSeconds(1.0f);
    var aUpgradeResult = aUIManager.GetMenu<Dialog_UpgradeResult>("Dialog_UpgradeResult", true);
    aUpgradeResult.SetUp(iBoard);
    aUIManager.BootMenu(aUpgradeResult.name, gameObject);
    // Waits frame by frame until the result dialog closes.
    while (aUpgradeResult.IsBoot()) {
      yield return null;
    }
    // One more frame so the input that closed the dialog is not also handled by this menu.
    yield return null;
    Scroll.SetEnabled(true);
    mIsInUpgradeProccess = false;
    yield break;
  }

  /// <summary>
  /// 可変処理の最後に呼ばれる
  /// </summary>
  void LateUpdate() {
    // LateUpdate runs after every Update of the frame, so the press guard lasts the whole frame in
    // which it was set.
    mIsPressedInFrame = false;
  }
  #endregion

  #region local class
  /// <summary>
  /// 購入データ定義
  /// </summary>
  class Purchase {
    // 現金の種類
    private CashType mCashType;
    // 追加個数
    private int mAmount;
    // ボード
    private Board mBoard;
    // ネックレス
    private Necklace mNecklace;
    // ウエア
    private Wear mWear;
    // 購入済みかどうか
    private bool mIsDone;

    ///<summary>
    /// コンストラクタ
    ///</summary>
    public Purchase() {
      // A new purchase starts empty, with no currency or item.
      Initialize();
    }

    ///<summary>
    /// 購入データがあるか？
    ///</summary>
    public bool Is() {
      // True when any item slot is set.
      return (GetBoard() != null || GetWear() != null || GetNecklace() != null);
    }

    ///<summary>
    /// 購入済みかどうか
    ///</summary>
    public bool IsDone() {
      // Set by a successful Buy; OnDialogFinish checks it so a completed purchase is not paid
      // twice.
      return mIsDone;
    }

    ///<summary>
    /// ボードの取得
    ///</summary>
    public Board GetBoard() {
      return mBoard;
    }

    ///<summary>
    /// ウエアの取得
    ///</summary>
    public Wear GetWear() {
      return mWear;
    }

    ///<summary>
    /// ネックレスの取得
    ///</summary>
    public Necklace GetNecklace() {
      return mNecklace;
    }

    ///<summary>
    /// 初期化
    ///</summary>
    public void Initialize() {
      // Clears every field; Entry calls this first, so a new entry replaces any earlier one.
      mCashType = CashType.NONE;
      mAmount = 0;
      mBoard = null;
      mWear = null;
      mNecklace = null;
      mIsDone = false;
    }

    ///<summary>
    /// 登録
    ///</summary>
    public bool Entry(Object iItem, CashType iCashType) {
      // Registers one item with a currency and the amount to charge; it returns false for a null
      // item, CashType.NONE, or a type other than Board, Wear or Necklace.
      Initialize();

      // 登録済み
      if (Is()) {
        return false;
      }
      // 無効なオブジェクトが渡された
      if (iItem == null) {
        return false;
      }
      // Zero is CashType.NONE, the first member of the enum.
      if (iCashType == 0) {
        return false;
      }

      mCashType = iCashType;
      // ボード
      if (iItem.GetType() == typeof(Board)) {
        mBoard = (Board)iItem;
        if (mBoard == null) {
          return false;
        }
        // Boards are charged at their current level's coin or medal price, the same amount
        // UpdateStatus shows for a locked board.
        mAmount = iCashType == CashType.COIN ? mBoard.GetLevel().Price : mBoard.GetLevel().EventMedal;
      // ウエア
      } else if (iItem.GetType() == typeof(Wear)) {
        mWear = (Wear)iItem;
        if (mWear == null) {
          return false;
        }
        mAmount = iCashType == CashType.COIN ? mWear.Price : mWear.EventMedal;
      // ネックレス
      } else if (iItem.GetType() == typeof(Necklace)) {
        mNecklace = (Necklace)iItem;
        if (mNecklace == null) {
          return false;
        }
        mAmount = iCashType == CashType.COIN ? mNecklace.Price : mNecklace.EventMedal;
      } else {
        // For other types the currency is already stored, but no item slot is set, so Is() stays
        // false and Buy rejects this purchase.
        return false;
      }
      return true;
    }

    ///<summary>
    /// 購入
    ///</summary>
    public bool Buy() {
      // 購入済み
      if (mIsDone) {
        // A purchase can be bought only once.
        return false;
      }
      // データがない
      if (!Is()) {
        return false;
      }
      // 自分
      GamePlayer aPlayer = ST_Singleton<GamePlayer>.GetInstance();
      if (aPlayer == null) {
        return false;
      }
      // Charges only the currency chosen in Entry; a short balance returns false before anything
      // is taken or saved.
      if (mCashType == CashType.COIN) {
        // コインが足らない
        if (aPlayer.GetCoin() < mAmount) {
          return false;
        }
        BuyAtCoin(mAmount);
      } if (mCashType == CashType.MEDAL) {
        // メダルが足らない
        if (aPlayer.GetEventMedal() < mAmount) {
          return false;
        }
        BuyAtEventMedal(mAmount);
      }

      // セーブ
      ST_Singleton<ST_GameData>.GetInstance().Save();
      // 購入音
      ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.BUY);
      // Marks completion after paying, saving and playing the sound, so any later Buy call returns
      // false.
      mIsDone = true;
      return true;
    }

    ///<summary>
    /// コインで購入
    ///</summary>
    private void BuyAtCoin(int iPrice) {
      // Pays by adding the negative price to the coin balance.
      ST_Singleton<GamePlayer>.GetInstance().AddCoin(-iPrice);
    }

    ///<summary>
    /// メダルで購入
    ///</summary>
    private void BuyAtEventMedal(int iCount) {
      // Pays by adding the negative count to the event medal balance.
      ST_Singleton<GamePlayer>.GetInstance().AddEventMedal(-iCount);
    }

    ///<summary>
    /// 現金タイプ
    ///</summary>
    public enum CashType {
      /// <summary>
      /// NONE has value 0; Entry rejects it, so a registered purchase always names COIN or MEDAL.
      /// </summary>
      NONE,
      COIN,
      MEDAL
    };
  }
  #endregion

}
