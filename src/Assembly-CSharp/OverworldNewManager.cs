/*
 * Runs the overworld scene of a run: it picks how to start from the run's loading type, reacts to
 * posted notifications for room travel, shops, chests, combat, zone changes and drag-and-drop in
 * the menus, and moves the player between rooms and into and out of combat. All run state lives in
 * the information holder's Run asset, which these handlers read and change. The UI handlers draw
 * that state and are refreshed after each change. A shared pre-combat asset carries the party,
 * enemy bundle and scene name into the combat scene, and carries the results back to
 * ProcessCombatLoot. Confirm dialogs work through a reference object whose result the coroutines
 * poll each frame until it stops being Waiting.
 */
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OverworldNewManager : MonoBehaviour
{
    #region MonoBehaviour

    /// <summary>
    /// Observers are registered before any start path runs, so notifications posted during zone
    /// setup or loot processing already reach their handlers. A missing run means no run was
    /// prepared yet, so a new one is built from the starting characters and the first zone is
    /// generated.
    /// </summary>
    private void Awake()
    {   
        InitializeNotifications();
        RunDataSO runData = _informationHolder.Run;

        // The Equals(null) check also treats a destroyed Unity asset, which is not a plain C#
        // null, as missing.
        if (runData == null || runData.Equals(null))
        {
            StartCoroutine(InitializeRunDataFromMenu());
            return;
        }

        // ZoneStart generates a fresh zone, MainMenu rebuilds the scene from existing run data
        // with full audio and fade, and Combat rebuilds it while the post-combat loot is handled.
        switch (runData.zoneLoadingType)
        {
            case ZoneLoadingType.ZoneStart:
                StartCoroutine(InitializeZone());
                break;
            case ZoneLoadingType.MainMenu:
                StartCoroutine(LoadOverworld(true));
                break;
            case ZoneLoadingType.Combat:
                StartCoroutine(LoadAfterCombat());
                break;
        }

        // Each coroutine has already run up to its first yield before this reset. Any later reload
        // of the scene takes the MainMenu path unless combat or a zone change sets another type
        // first.
        runData.zoneLoadingType = ZoneLoadingType.MainMenu;
    }

    #endregion

    #region Notifications

    /// <summary>
    /// The shared notification center is set up first, then the UI handlers add their observers,
    /// then each notification name is bound to a handler here. Each handler casts sender and args
    /// to the types its poster has to supply.
    /// </summary>
    private void InitializeNotifications()
    {
        NtfUtils.InitializeNotifications();

        _mainUIHandler.InitializeNotifications();
        _extraUIHandler.InitializeNotifications();
        _confirmDialogHandler.InitializeNotifications();
        _dragPointerHandler.InitializeNotifications();

        NtfUtils.notifications.AddObserver(TravelToRoom, Utils.roomtravelNtf);
        NtfUtils.notifications.AddObserver(OpenBonfire, Utils.openBonfireNtf);
        NtfUtils.notifications.AddObserver(TryOpenChest, Utils.openPrizeChestNtf);
        NtfUtils.notifications.AddObserver(OpenShop, Utils.openShopNtf);
        NtfUtils.notifications.AddObserver(OpenFools, Utils.openFoolsNtf);
        NtfUtils.notifications.AddObserver(EnterEnemyCombat, Utils.enemyCombatNtf);
        NtfUtils.notifications.AddObserver(EnterBossCombat, Utils.bossCombatNtf);
        NtfUtils.notifications.AddObserver(ChangeZone, Utils.changeZoneNtf);
        NtfUtils.notifications.AddObserver(StartDialog, Utils.startDialogNtf);
        NtfUtils.notifications.AddObserver(RankUpCharacter, Utils.rankUpNtf);
        NtfUtils.notifications.AddObserver(BuyFoolCharacter, Utils.buyFoolNtf);
        NtfUtils.notifications.AddObserver(BuyShopItem, Utils.buyShopItemNtf);
        NtfUtils.notifications.AddObserver(UnequipAllItems, Utils.unequipAllItemsNtf);
        NtfUtils.notifications.AddObserver(FinishExchangeItems, Utils.exchangeItems);
        NtfUtils.notifications.AddObserver(FinishExchangeCharacters, Utils.exchangeCharacters);
        NtfUtils.notifications.AddObserver(HandleUIDrop, Utils.handleDropNtf);
        NtfUtils.notifications.AddObserver(DitchDraggable, Utils.ditchDraggableNtf);
        NtfUtils.notifications.AddObserver(HandleUIExtraDrop, Utils.handleExtraDropNtf);
        NtfUtils.notifications.AddObserver(StartOccupiedLock, Utils.startOccupiedLockNtf);
        NtfUtils.notifications.AddObserver(EndOccupiedLock, Utils.endOccupiedLockNtf);
    }

    #endregion

    #region Information Functions

    public void StartDialog(object sender, object args)
    {

    }

    /// <summary>
    /// The occupied lock is kept on the run asset rather than here, so any code that reaches the
    /// run sees the same state.
    /// </summary>
    public void StartOccupiedLock(object sender, object args)
    {
        _informationHolder.Run.StartOccupiedLock();
    }

    public void EndOccupiedLock(object sender, object args)
    {
        _informationHolder.Run.EndOccupiedLock();
    }

    /// <summary>
    /// Plays the unequip sound when the player data reports that it unequipped something, and the
    /// failure sound otherwise.
    /// </summary>
    public void UnequipAllItems(object sender, object args)
    {
        bool uneqipResult = _informationHolder.Run.playerData.UnequipAllItems();
        string sfx = uneqipResult ? _soundManager.unequipAllItems : _soundManager.uiFail;
        _soundManager.PlayOneshotSound(sfx);
    }

    #endregion

    #region Drags

    /// <summary>
    /// Sender is the slot that was dropped on and args is the slot being dragged. The target's
    /// layout type picks the case, and only listed source types cause a change. A sound plays only
    /// when the move reports success, but the matching menu is redrawn in every case, even after a
    /// refused drop.
    /// </summary>
    private void HandleUIDrop(object sender, object args)
    {
        DraggableOWLayout dropSlot = (DraggableOWLayout)sender;
        DraggableOWLayout dragSlot = (DraggableOWLayout)args;

        PlayerInGameData playerData = _informationHolder.Run.playerData;
        bool attachedItem;

        switch (dropSlot.LayoutType)
        {
            // Both a party member card and another party slot carry the character in ItemID, which
            // is placed into the target party slot's UISlotID.
            case OWLayoutType.PartySlot:
                if (dragSlot.LayoutType == OWLayoutType.PartyMemberSlot || dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    attachedItem = playerData.SetCharacterPartySlot(dragSlot.ItemID, dropSlot.UISlotID);

                    if (attachedItem)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.charToParty);
                    }
                }

                _mainUIHandler.TryUpdateUI();

                break;

            case OWLayoutType.ItemSlot:

                if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    attachedItem = playerData.SetItemSlot(dragSlot.UISlotID, dropSlot.UISlotID);

                    if(attachedItem)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.swapItems);
                    }
                }

                // Dragging a character onto the item area detaches that character's item, found by
                // the character's ItemID rather than by a slot index.
                if (dragSlot.LayoutType == OWLayoutType.PartyMemberSlot)
                {
                    attachedItem = playerData.TryDettachItemFromCharacter(dragSlot.ItemID);
                    
                    if(attachedItem)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.removeItemFromChar);
                    }
                }

                _mainUIHandler.TryUpdateUI();
                break;

            case OWLayoutType.PartyMemberSlot:
                // Dropping a party slot on the member list uses slot -1, which takes the character
                // out of the party.
                if (dragSlot.LayoutType == OWLayoutType.PartySlot)
                {
                    attachedItem = playerData.SetCharacterPartySlot(dragSlot.ItemID, -1);

                    if (attachedItem)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.removeCharFromParty);
                    }
                }

                else if(dragSlot.LayoutType == OWLayoutType.ItemSlot)
                {
                    // The item comes from the dragged slot's index and goes to the character at
                    // the drop slot's index.
                    attachedItem = playerData.TryAttachItemToCharacter(dragSlot.UISlotID, dropSlot.UISlotID);
                    
                    if (attachedItem)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.itemToChar);
                    }
                }

                else if (dragSlot.LayoutType == OWLayoutType.PartyMemberSlot)
                {
                    attachedItem = playerData.SetCharacterSlot(dragSlot.ItemID, dropSlot.UISlotID);

                    if (attachedItem)
                    {
                        _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                    }
                }

                _mainUIHandler.TryUpdateUI();

                break;

            // The exchange cases work on the extra UI handler's working lists, not on the player
            // data. Those lists are written back only by FinishExchangeItems or
            // FinishExchangeCharacters.
            case OWLayoutType.ExchangeItemSlot:
                attachedItem = false;

                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    attachedItem = _extraUIHandler.SwapInventoryItems(dragSlot.UISlotID, dropSlot.UISlotID);
                }

                else if (dragSlot.LayoutType == OWLayoutType.LootSlot)
                {
                    attachedItem = _extraUIHandler.MoveLootToInventory(dragSlot.UISlotID, dropSlot.UISlotID);
                }

                if (attachedItem)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
                }

                _extraUIHandler.TryUpdateItemMenuUI();

                break;

            case OWLayoutType.LootSlot:
                attachedItem = false;

                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    // Moving to loot needs only the source slot, because the loot list has no
                    // fixed target position.
                    attachedItem = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }

                if (attachedItem)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
                }

                _extraUIHandler.TryUpdateItemMenuUI();

                break;

            case OWLayoutType.ExchangeMemberSlot:
                attachedItem = false;

                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    attachedItem = _extraUIHandler.SwapCharacterMembers(dragSlot.UISlotID, dropSlot.UISlotID);
                }

                else if (dragSlot.LayoutType == OWLayoutType.OutsiderSlot)
                {
                    attachedItem = _extraUIHandler.TryMoveOutsiderToMembers(dragSlot.UISlotID, dropSlot.UISlotID);
                }

                if (attachedItem)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                }

                _extraUIHandler.TryUpdateCharacterMenuUI();
                break;

            case OWLayoutType.OutsiderSlot:
                attachedItem = false;

                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    attachedItem = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }

                if (attachedItem)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                }

                _extraUIHandler.TryUpdateCharacterMenuUI();

                break;
        }
    }

    /// <summary>
    /// Handles drops onto a whole area rather than onto one slot. The sender's dropType picks the
    /// area, and the two cases behave like the LootSlot and OutsiderSlot cases of HandleUIDrop.
    /// </summary>
    private void HandleUIExtraDrop(object sender, object args)
    {
        ExtraDropHandler dropHandler = ((ExtraDropHandler)sender);
        DraggableOWLayout dragSlot = ((DraggableOWLayout)args);
        bool attachedItem;

        switch (dropHandler.dropType)
        {
            case OWLayoutType.LootSlot:
                attachedItem = false;

                if (dragSlot.LayoutType == OWLayoutType.ExchangeItemSlot)
                {
                    attachedItem = _extraUIHandler.MoveInventoryToLoot(dragSlot.UISlotID);
                }

                if (attachedItem)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapItems);
                }

                _extraUIHandler.TryUpdateItemMenuUI();

                break;

            case OWLayoutType.OutsiderSlot:
                attachedItem = false;

                if (dragSlot.LayoutType == OWLayoutType.ExchangeMemberSlot)
                {
                    attachedItem = _extraUIHandler.TryMoveMemberToOutsiders(dragSlot.UISlotID);
                }

                if (attachedItem)
                {
                    _soundManager.PlayOneshotSound(_soundManager.swapCharacters);
                }

                _extraUIHandler.TryUpdateCharacterMenuUI();

                break;
        }
    }

    /// <summary>
    /// Only items and party member cards can be discarded, and every other dragged type is ignored.
    /// An empty slot returns without sound or dialog.
    /// </summary>
    private void DitchDraggable(object sender, object args)
    {
        DraggableOWLayout dragGeneric = (DraggableOWLayout)args;

        if(dragGeneric.LayoutType != OWLayoutType.ItemSlot && 
            dragGeneric.LayoutType != OWLayoutType.PartyMemberSlot)
        {
            return;
        }

        //ITEMS TO BE DITCHED
        PlayerInGameData playerData = _informationHolder.Run.playerData;
        ConfirmDialogReference dialogReference;

        if (dragGeneric.LayoutType == OWLayoutType.ItemSlot)
        {
            IMinimalItemInfo item = playerData.GetItem(dragGeneric.UISlotID);

            if(item == null)
            {
                return;
            }

            _soundManager.PlayOneshotSound(_soundManager.uiSelect);

            dialogReference = new ConfirmDialogReference("Are you sure you want to discard " +
                item.Item.wearableName + "?",
                "Yes", "No",
                item.Item.wearableImage, "");
        }

        //CHARACTERS TO BE DITCHED
        else
        {
            IMinimalCharacterInfo memberInfo = playerData.GetCharacter(dragGeneric.UISlotID);

            if (memberInfo == null)
            {
                return;
            }

            _soundManager.PlayOneshotSound(_soundManager.uiSelect);

            // The main character is never removed. Here the dialog only informs, with a single
            // button, and WaitForConfirmation just waits it out, so nothing changes.
            if (memberInfo.IsMainCharacter)
            {
                dialogReference = new ConfirmDialogReference("You cannot kick " +
                    memberInfo.Character.characterName + "!",
                    "Resign", "",
                    memberInfo.Character.characterSprite, "");

                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

                // If the dialog handler marked the reference Abort during the synchronous post,
                // the request was not taken and no follow-up coroutine is started.
                if (dialogReference.result != DialogResult.Abort)
                {
                    StartCoroutine(WaitForConfirmation(dialogReference));
                }

                return;
            }

            else if (memberInfo.IsInParty && playerData.CharactersInPartyCount <= 1)
            {
                dialogReference = new ConfirmDialogReference("You cannot kick the last character in your party!",
                    "Back", "",
                    memberInfo.Character.characterSprite, "");

                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

                if (dialogReference.result != DialogResult.Abort)
                {
                    StartCoroutine(WaitForConfirmation(dialogReference));
                }

                return;
            }

            else
            {
                dialogReference = new ConfirmDialogReference("Are you sure you want to kick " +
                    memberInfo.Character.characterName + "?",
                    "Yes", "No",
                    memberInfo.Character.characterSprite, "");
            }
        }

        // Only the two cases that ask "Are you sure" reach this post. The refused cases returned
        // above.
        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        if (dialogReference.result != DialogResult.Abort)
        {
            StartCoroutine(DitchDraggableOnConfirmation(dialogReference, dragGeneric));
        }
    }

    /// <summary>
    /// Polls once per frame until the player answers. Only Confirm removes anything, and any other
    /// answer leaves the item or character in place.
    /// </summary>
    private IEnumerator DitchDraggableOnConfirmation(ConfirmDialogReference dialogReference,
        DraggableOWLayout dragSlot)
    {
        while (dialogReference.result == DialogResult.Waiting)
        {
            yield return null;
        }

        if (dialogReference.result == DialogResult.Confirm)
        {
            if (dragSlot.LayoutType == OWLayoutType.ItemSlot)
            {
                _informationHolder.Run.playerData.TryRemoveItem(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchItem);
                _mainUIHandler.TryUpdateUI();
            }

            else if(dragSlot.LayoutType == OWLayoutType.PartyMemberSlot)
            {
                // The removed character's data is kept so its death sound can still be played
                // after the delay below.
                CharacterInGameData removedCharacter = _informationHolder.Run.playerData.TryRemoveCharacter(dragSlot.UISlotID);
                _soundManager.PlayOneshotSound(_soundManager.ditchCharacter);
                _mainUIHandler.TryUpdateUI();

                // The ditch sound and the UI update happen at once, and the character's own death
                // sound follows after a fixed delay.
                yield return new WaitForSeconds(Utils.ditchCharacterDelay);

                _soundManager.PlayOneshotSound(removedCharacter.Character.deathSound);
            }
        }
    }

    #endregion

    #region Overworld Actions

    /// <summary>
    /// Sender is the target room's data. Requests that arrive while a move is running are dropped,
    /// because _inTransition stays true until Transitioning finishes.
    /// </summary>
    private void TravelToRoom(object sender, object args)
    {
        IMinimalRoomData roomData = sender as IMinimalRoomData;

        if (!_inTransition)
        {
            StartCoroutine(Transitioning(roomData));
        }
    }

    /// <summary>
    /// The old room and its clouds are read before the current card changes, because the world move
    /// animates from them. The current card ID is updated only after the move finishes, so the run
    /// points at the old room for the whole animation.
    /// </summary>
    private IEnumerator Transitioning(IMinimalRoomData room)
    {
        CharacterSO leaderCharacter = _informationHolder.Run.playerData.MainPartyCharacter;
        // The leader's voice line is skipped when the run has no main party character, whether it
        // is null or a destroyed asset.
        if (!(leaderCharacter == null || leaderCharacter.Equals(null)))
        {
            _soundManager.PlayOneshotSound(leaderCharacter.dxSound);
        }

        _inTransition = true;
        OldZoneDataBaseSO zoneDB = _informationHolder.Run.CurrentZoneDB;

        _soundManager.TrySetAmbienceState(zoneDB.TransitionAmbience);

        IMinimalRoomData oldCurrentRoom = _informationHolder.Run.GetCurrentRoomData();
        int[] oldCloudsIndex = oldCurrentRoom.CloudsIndex;

        // The direction is worked out from the current card to the target room and is passed to
        // the move animation.
        bool inFoward = _informationHolder.Run.IsInFoward(_informationHolder.Run.CurrentCardID, room.RoomID);

        BaseRoomHandler oldRoom = _informationHolder.Run.GetRoomInstance(oldCurrentRoom.RoomID);
        // The old room is locked and the new room prepared before the move. The new room is
        // unlocked only after the animation ends, so it can't be used while it is still sliding
        // in.
        oldRoom.LockRoom();

        BaseRoomHandler newRoom = _informationHolder.Run.GetRoomInstance(room.RoomID);
        newRoom.PrepareRoom();

        yield return _transitionHandler.MoveWorld(inFoward, oldRoom, newRoom, _miniMap, 
            _OwEnvHandler.MovingEnvironment, oldCloudsIndex);

        newRoom.UnlockRoom();

        _informationHolder.Run.UpdateAndSolveCurrentCardID(room.RoomID, true);

        // The -1-free call marks the new room selected and the old one deselected. The false flag
        // matches the non-forced change used for normal travel.
        _miniMap.MiniMapRoomChangeSelected(room.RoomID, oldCurrentRoom.RoomID, false);

        // A room with its own ambience uses it, and otherwise the zone's rest ambience replaces
        // the transition ambience set at the start.
        AmbienceType ambience = newRoom.HasRoomAmbience ? newRoom.AmbienceType : zoneDB.RestAmbience;
        _soundManager.TrySetAmbienceState(ambience);
        _soundManager.SetOverworldMapState(newRoom.GetRoomState);

        _inTransition = false;
    }

    /// <summary>
    /// The spend sound plays before the purchase call, whatever the purchase returns. ShopDataNtf
    /// names which shop and which slot.
    /// </summary>
    public void BuyShopItem(object sender, object args)
    {
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);
        ShopDataNtf supplies = (ShopDataNtf)args;
        _informationHolder.Run.BuyShopItem(supplies.shopID, supplies.shopSlot);
    }

    /// <summary>
    /// Args must be an IntegerReference holding the shop ID that the menu opens with.
    /// </summary>
    public void OpenShop(object sender, object args)
    {
        int shopID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Shop, shopID);
    }

    /// <summary>
    /// A null result from the purchase leaves an empty sound name, and PlayFoolsSounds then plays
    /// only the purchase jingle.
    /// </summary>
    public void BuyFoolCharacter(object sender, object args)
    {
        ShopDataNtf supplies = (ShopDataNtf)args;
        CharacterSO character = _informationHolder.Run.BuyFoolCharacter(supplies.shopID, supplies.shopSlot);

        string characterSound = character != null ? character.dxSound : "";

        StartCoroutine(PlayFoolsSounds(characterSound));
    }

    /// <summary>
    /// The purchase sound and the bought character's voice are spaced by a fixed delay so they
    /// don't overlap. An empty name skips the voice.
    /// </summary>
    private IEnumerator PlayFoolsSounds(string charactersound)
    {
        _soundManager.PlayOneshotSound(_soundManager.foolsBought);

        yield return new WaitForSeconds(Utils.foolsSoundDelay);

        if (charactersound != "")
        {
            _soundManager.PlayOneshotSound(charactersound);
        }
    }

    public void OpenFools(object sender, object args)
    {
        int shopID = (args as IntegerReference).value;
        _mainUIHandler.OpenMenu(OverworldMainUIType.Fools, shopID);
    }

    /// <summary>
    /// Args carries the party slot to rank up and the price charged for it.
    /// </summary>
    public void RankUpCharacter(object sender, object args)
    {
        _soundManager.PlayOneshotSound(_soundManager.moneySpend);
        _soundManager.PlayOneshotSound(_soundManager.rankUp);
        
        RankUpDataNtf upgradeData = (RankUpDataNtf)args;
        _informationHolder.Run.playerData.RankUpCharacter(upgradeData.characterSlot, upgradeData.price);
    }

    public void OpenBonfire(object sender, object args)
    {
        _mainUIHandler.OpenMenu(OverworldMainUIType.RankUp, 0);
    }

    /// <summary>
    /// Args holds the chest slot in the current zone, and no prize data means nothing happens. With
    /// free space the prize is claimed at once. Without space the item exchange menu opens with the
    /// prize as loot once the dialog is dismissed.
    /// </summary>
    public void TryOpenChest(object sender, object args)
    {
        int chestSlot = (args as IntegerReference).value;
        PrizeContentData prizeContent = _informationHolder.Run.CurrentZoneData.GetPrizeData(chestSlot);

        if (prizeContent == null || prizeContent.Equals(null))
        {
            return;
        }

        bool hasspace = _informationHolder.Run.playerData.HasItemSpace;
        string message = "You have obtained " + prizeContent.prize.wearableName + "!";

        if(!hasspace)
        {
            // The extra line only changes the message. The dialog still has the single Continue
            // button.
            message += $"\n ...but you don't have space.";
        }

        ConfirmDialogReference dialogReference = new ConfirmDialogReference(message, "Continue", "",
            prizeContent.prize.wearableImage, "");

        NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

        if (dialogReference.result != DialogResult.Abort)
        {
            _soundManager.PlayOneshotSound(_soundManager.itemGet);

            if (hasspace)
            {
                _informationHolder.Run.GetPrizeItem(chestSlot);
                StartCoroutine(WaitForConfirmation(dialogReference));
            }

            else
            {
                BaseWearableSO[] loot = new BaseWearableSO[] { prizeContent.prize };
                StartCoroutine(OpenExchangeItemsOnConfirmation(dialogReference, loot));
            }

        }

        else
        {
            BaseRoomItem item = (BaseRoomItem) sender;
            if(item != null)
            {
                item.EnableItem();
            }
        }
    }

    /// <summary>
    /// Sets the loading type to Combat so that, when this scene is loaded again, Awake goes to
    /// LoadAfterCombat. The scene name, zone ambience, environment, chosen enemy bundle and current
    /// party are written to the shared asset, which the combat scene reads.
    /// </summary>
    public void EnterEnemyCombat(object sender, object args)
    {
        RunDataSO runData = _informationHolder.Run;
        runData.zoneLoadingType = ZoneLoadingType.Combat;

        OldZoneDataBaseSO zoneDB = _informationHolder.Run.CurrentZoneDB;

        _preCombatData.owSceneName = SceneManager.GetActiveScene().name;
        _preCombatData.combatAmbienceType = zoneDB.CombatAmbience;
        _preCombatData.combatEnvironmentPrefabName = zoneDB.CombatEnvironment;

        // Args must be an IntegerReference holding the index of the enemy combat in the current
        // zone.
        int combatIndex = (args as IntegerReference).value;
        _preCombatData.enemyBundle = _informationHolder.Run.CurrentZoneData.GetEnemyCombatBundle(combatIndex);

        _preCombatData.CharactersData = runData.playerData.CharactersInParty;
        _preCombatData.SetUpRunDataForCombat(false);
        StartCoroutine(LoadCombatScene());
    }

    /// <summary>
    /// Same as EnterEnemyCombat, except the enemy bundle comes from the boss list of the current
    /// zone.
    /// </summary>
    public void EnterBossCombat(object sender, object args)
    {
        RunDataSO runData = _informationHolder.Run;
        runData.zoneLoadingType = ZoneLoadingType.Combat;

        OldZoneDataBaseSO zoneDB = _informationHolder.Run.CurrentZoneDB;

        _preCombatData.owSceneName = SceneManager.GetActiveScene().name;
        _preCombatData.combatAmbienceType = zoneDB.CombatAmbience;
        _preCombatData.combatEnvironmentPrefabName = zoneDB.CombatEnvironment;

        int combatIndex = (args as IntegerReference).value;
        _preCombatData.enemyBundle = _informationHolder.Run.CurrentZoneData.GetBossCombatBundle(combatIndex);

        _preCombatData.CharactersData = runData.playerData.CharactersInParty;
        _preCombatData.SetUpRunDataForCombat(false);

        StartCoroutine(LoadCombatScene());
    }

    /// <summary>
    /// The combat scene loads in the background while the screen fades to black and the bundle's
    /// roar plays. Activation is held back until the fade finishes, so the scene never appears
    /// mid-fade.
    /// </summary>
    public IEnumerator LoadCombatScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("CombatScene");
        asyncLoad.allowSceneActivation = false;

        _soundManager.PauseOverworldMusic(true);

        _fadeSystem.FadeInBlackScreen();

        _soundManager.ProcessRoar(_preCombatData.enemyBundle.RoarReference);

        while (_fadeSystem.IsBlackScreenInTransition)
        {
            yield return null;
        }

        // With allowSceneActivation false, Unity stops the load progress at 0.9, so reaching 0.9
        // means loading is done and only activation is left.
        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        asyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Moves the run to its next zone. If that zone exists, the overworld scene reloads with
    /// ZoneStart so Awake generates it, and otherwise only a log line is written.
    /// </summary>
    public void ChangeZone(object sender, object args)
    {
        _soundManager.ReleaseOverworldMusic();

        RunDataSO runInformation = _informationHolder.Run;
        runInformation.UpdateCurrentZone();

        if (runInformation.DoesCurrentZoneExist)
        {
            _informationHolder.Run.zoneLoadingType = ZoneLoadingType.ZoneStart;
            _soundManager.TryStopAmbience();
            SceneManager.LoadScene("OW_Scene");
        }

        else
        {
            //END GAME
            Debug.Log("LOAD END GAME");
        }
    }

    /// <summary>
    /// Writes the exchange menu's loot and inventory lists back to the player data, then closes the
    /// menu. Clearing _extraItemMenuIsOpen releases ProcessCombatLoot if it is waiting on this
    /// menu.
    /// </summary>
    public void FinishExchangeItems(object sender, object args)
    {
        ExchangeItemData[] newLoot = _extraUIHandler.CurrentLootList.ToArray();
        ExchangeItemData[] newInvetory = _extraUIHandler.CurrentInventoryList;

        _informationHolder.Run.playerData.UpdateItemList(newLoot, newInvetory);

        _extraUIHandler.CloseMenu();
        _extraItemMenuIsOpen = false;
    }

    /// <summary>
    /// Writes the edited outsider and party lists back through the run before closing the menu.
    /// </summary>
    public void FinishExchangeCharacters(object sender, object args)
    {
        ExchangeCharacterData[] newOutsiders = _extraUIHandler.CurrentOutsidersList.ToArray();
        ExchangeCharacterData[] newMembers = _extraUIHandler.CurrentPartyMembersList;

        _informationHolder.Run.ExchangeCharacters(newOutsiders, newMembers);

        _extraUIHandler.CloseMenu();
    }

    #endregion

    #region Initialization Functions

    /// <summary>
    /// Builds a new run from the starting characters when none exists. The first pick is removed
    /// from the pool, so the second is drawn from the rest. With three starting characters, the
    /// first draw is from indices 0 to 2 and the second from the two left.
    /// </summary>
    private IEnumerator InitializeRunDataFromMenu()
    {
        RunDataSO runData = ScriptableObject.CreateInstance<RunDataSO>();

        List<CharacterSO> chosenCharacters = new List<CharacterSO>();

        List<CharacterSO> characterPool = new List<CharacterSO>(startingCharacters);

        int index = Random.Range(0, characterPool.Count);
        chosenCharacters.Add(characterPool[index]); characterPool.RemoveAt(index);

        index = Random.Range(0, characterPool.Count);
        chosenCharacters.Add(characterPool[index]);

        List<InitialCharacter> initialParty = new List<InitialCharacter>();
        foreach (CharacterSO character in chosenCharacters)
        {
            // Random.Range with ints excludes its upper bound, so the third value is 0, 1 or 2.
            // The last argument is true only for the first chosen character, since the list is
            // still empty then.
            initialParty.Add(new InitialCharacter(character, 0, Random.Range(0, 3), initialParty.Count == 0));
        }

        runData.InitializeRun(_informationHolder.Game, initialParty.ToArray(), _informationHolder.GetZoneDBs());
        _informationHolder.PrepareGameRun(runData);
        // The run's database has to finish initializing before zone generation, which reads from
        // it.
        yield return runData.InitializeDataBase(_informationHolder.Game, _informationHolder.ItemPoolDB);

        yield return InitializeZone();
    }

    /// <summary>
    /// Generates a fresh zone. Lists are reset, rooms are picked by the zone's selector, the map is
    /// laid out from the first room, the picked rooms and the last room, and per-type room counts
    /// are passed to the content steps. Then the UI, dialogue, minimap, current room and audio are
    /// set up, and the black screen fades out last.
    /// </summary>
    private IEnumerator InitializeZone()
    {
        RunDataSO run = _informationHolder.Run;
        run.ResetZoneData();

        OldZoneDataBaseSO zoneDB = _informationHolder.Run.CurrentZoneDB;
        zoneDB.ResetLists();

        MapRoomSelectorSO mapRoomSelector = zoneDB.GetMapRoomSelector();
        mapRoomSelector.GenerateNewNormalRooms();
        mapRoomSelector.GenerateNewSingleRooms();

        // ENVIRONMENT
        OverworldEnvironmentHandler owEnvPrefab = zoneDB.GetOverworldEnvironmentPrefab();
        // The environment instance is kept because room transitions move its MovingEnvironment.
        _OwEnvHandler = Instantiate(owEnvPrefab);
        
        NewZoneGeneration generator = new NewZoneGeneration();
        yield return generator.GenerateZone(mapRoomSelector.FirstRoom, mapRoomSelector.GeneratedNormalRooms,
            mapRoomSelector.GeneratedSingleRooms, mapRoomSelector.LastRoom);

        int chestRoomCount = generator.GetRoomTypeCount(RoomType.Prize);
        yield return GenerateChests(run, chestRoomCount);

        int shopRoomCount = generator.GetRoomTypeCount(RoomType.Shop);
        yield return GenerateShops(run, shopRoomCount);

        int foolsRoomCount = generator.GetRoomTypeCount(RoomType.Fools);

        int enemyRoomCount = generator.GetRoomTypeCount(RoomType.Enemy);
        int bossRoomCount = generator.GetRoomTypeCount(RoomType.Boss);
        yield return GenerateEnemyBundles(run, enemyRoomCount, bossRoomCount, mapRoomSelector);

        _mainUIHandler.InitializeMenuData(run.CurrentZoneData, run.playerData, 4);
        _extraUIHandler.InitializeMenuData(run.playerData);

        _dialogueHandler.DataInitialization(null, _informationHolder.Game,
            run, run.playerData, run.inGameData);

        // The run starts on card 0, the first room, and it is marked as reached before the minimap
        // is built.
        run.UpdateAndSolveCurrentCardID(0, true);
        _miniMap.SetMiniMap(run.CurrentZoneData.RoomsData, run.CurrentZoneData.RoomConnections);

        run.TryShowCurrentRoom();
        // -1 as the previous room means there is nothing to deselect, and true marks this as the
        // initial selection.
        _miniMap.MiniMapRoomChangeSelected(run.CurrentCardID, -1, true);

        BaseRoomHandler room = run.GetRoomInstance(run.CurrentCardID);
        AmbienceType roomAmbience = room.HasRoomAmbience ? room.AmbienceType : zoneDB.RestAmbience;
        // A fresh zone uses the Force setters for ambience and music, while reloads use the Try
        // setters.
        _soundManager.ForceSetAmbience(roomAmbience);
        _soundManager.ForceSetOverworldMusicTrack(zoneDB.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(room.GetRoomState);

        _fadeSystem.FadeOutBlackScreen();
    }

    /// <summary>
    /// Rebuilds the scene from run data that already exists, without generating anything. When
    /// manageEndLoading is false, audio and the fade are left to the caller. The method never
    /// yields before its end, so it finishes within the frame it is started.
    /// </summary>
    private IEnumerator LoadOverworld(bool manageEndLoading)
    {
        RunDataSO run = _informationHolder.Run;
        OldZoneDataBaseSO zoneDB = run.CurrentZoneDB;
        
        OverworldEnvironmentHandler owEnvPrefab = zoneDB.GetOverworldEnvironmentPrefab();
        _OwEnvHandler = Instantiate(owEnvPrefab);
        
        _mainUIHandler.InitializeMenuData(run.CurrentZoneData, run.playerData, 4);
        _extraUIHandler.InitializeMenuData(run.playerData);

        _dialogueHandler.DataInitialization(null, _informationHolder.Game,
            run, run.playerData, run.inGameData);

        _miniMap.SetMiniMap(run.CurrentZoneData.RoomsData, run.CurrentZoneData.RoomConnections);

        run.TryShowCurrentRoom();
        _miniMap.MiniMapRoomChangeSelected(run.CurrentCardID, -1, true);

        if (manageEndLoading)
        {
            BaseRoomHandler room = run.GetRoomInstance(run.CurrentCardID);
            AmbienceType ambience = room.HasRoomAmbience ? room.AmbienceType : zoneDB.RestAmbience;
            _soundManager.TrySetAmbienceState(ambience);
            _soundManager.TrySetOverworldMusicTrack(zoneDB.OverworldMusicEvent);
            _soundManager.SetOverworldMapState(room.GetRoomState);

            _fadeSystem.FadeOutBlackScreen();
        }

        yield break;
    }

    /// <summary>
    /// Loot processing starts first and runs beside the scene rebuild. Audio and the fade-out wait
    /// until it reports that it is done.
    /// </summary>
    private IEnumerator LoadAfterCombat()
    {
        // ProcessCombatLoot clears the finished flag before its first yield, and StartCoroutine
        // runs that far at once. So the wait below can't pass on a flag left over from an earlier
        // combat.
        StartCoroutine(ProcessCombatLoot());

        yield return LoadOverworld(false);

        while (!_combatLootingHasFinished)
        {
            yield return null;
        }

        // The flag is cleared again so the next combat starts from false.
        _combatLootingHasFinished = false;

        RunDataSO run = _informationHolder.Run;
        OldZoneDataBaseSO zoneDB = run.CurrentZoneDB;

        BaseRoomHandler room = run.GetRoomInstance(run.CurrentCardID);
        AmbienceType ambience = room.HasRoomAmbience ? room.AmbienceType : zoneDB.RestAmbience;
        _soundManager.TrySetAmbienceState(ambience);
        _soundManager.TrySetOverworldMusicTrack(zoneDB.OverworldMusicEvent);
        _soundManager.SetOverworldMapState(room.GetRoomState);

        _fadeSystem.FadeOutBlackScreen();
    }

    /// <summary>
    /// Applies the combat results to the run, in this order: items used in combat are removed, dead
    /// characters are dropped, enemy loot is rolled and resolved, and currency is added. Then the
    /// loot screen is shown, and the found items go straight to the inventory or, if they don't
    /// fit, through the exchange menu.
    /// </summary>
    private IEnumerator ProcessCombatLoot()
    {
        _combatLootingHasFinished = false;

        RunDataSO run = _informationHolder.Run;
        PostCombatResults results = _preCombatData.CombatResults;

        // Consumed item entries are indices into the party snapshot sent to combat. The item is
        // removed from that character's item slot only when the character still wears one.
        foreach (int consumedItemSlot in results.consumedItems)
        {
            CharacterInGameData c = _preCombatData.CharactersData[consumedItemSlot];
            if (c.HasWearable)
            {
                run.playerData.TryRemoveItem(c.ItemSlot);
            }
        }

        List<CombatLootData> dyingCharacterResults = new List<CombatLootData>();
        List<CombatLootData> enemyLootResults = new List<CombatLootData>();
        int acumExpRecovery = 0;

        foreach (DeadCharacterData dd in results.deadCharactersData)
        {
            // A negative slot means the dead character is not in the party snapshot, so the main
            // character check is skipped and the character is removed at once.
            if(dd.characterDataSlot >= 0)
            {
                CharacterInGameData targetChar = _preCombatData.CharactersData[dd.characterDataSlot];

                // The main character never dies for good. It returns with 1 health and is not
                // listed among the dead.
                if (targetChar.IsMainCharacter)
                {
                    targetChar.SetCurrentHealth(1);
                    continue;
                }
            }
            
            CharacterInGameData removedCharacter = run.TryRemoveCharacter(dd.character);
            dyingCharacterResults.Add(new CombatLootData(dd));
            
            if (dd.givesExp)
            {
                // Each dead character that gives exp adds a recovery amount based on its rank,
                // which is paid out with the currency below.
                acumExpRecovery = CharacterRankUtils.AddExpRecoveryPercentage(acumExpRecovery, removedCharacter.Rank);
            }
        }

        List<string> lootedItemReferences = new List<string>();
        foreach (DeadEnemyData de in results.deadEnemiesData)
        {
            dyingCharacterResults.Add(new CombatLootData(de.enemy));

            // Only enemies marked to give exp roll their loot tables. Every dead enemy is still
            // shown on the loot screen.
            if (de.givesExp)
            {
                lootedItemReferences.AddRange(de.enemy.enemyLoot.CalculateLootedItems());
            }
        }

        List<BaseWearableSO> lootedItems = new List<BaseWearableSO>();
        foreach (string lootedItem in lootedItemReferences)
        {
            BaseWearableSO wearableInfo = LoadedAssetsHandler.GetWearable(lootedItem);

            // Item references that don't resolve to a loaded wearable are skipped and not shown.
            if (wearableInfo != null && !wearableInfo.Equals(null))
            {
                lootedItems.Add(wearableInfo);
                enemyLootResults.Add(new CombatLootData(wearableInfo));
            }
        }

        // For example, a bundle worth 20 plus a recovery of 5 gives 25. The old balance is read
        // before adding, so the loot screen can show the change from the previous amount.
        int lootCurrency = run.CurrentZoneDB.CalculateBundleLoot(_preCombatData.enemyBundle.Difficulty);
        lootCurrency += acumExpRecovery;
        int previousCurrency = run.playerData.PlayerCurrency;

        run.playerData.AddCurrency(lootCurrency);

        yield return _lootUIHandler.PresentCombatLoot(dyingCharacterResults.ToArray(), lootCurrency, 
            previousCurrency, null);

        // For example, 6 items plus 3 looted with a maximum of 8 gives 9 > 8, so the exchange menu
        // opens. With 8 items and nothing looted, 8 > 8 is false and the add loop below simply
        // does nothing.
        if (run.playerData.PlayerItemCount + lootedItems.Count > run.playerData.MaxItems)
        {
            string message = "You don't have enough space...";

            ConfirmDialogReference dialogReference = new ConfirmDialogReference(message, "Continue", "",
                null, "");

            NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);

            // Unlike the other dialogs, a refused post is retried every frame until the dialog
            // takes it, so the loot can't be skipped.
            while (dialogReference.result == DialogResult.Abort)
            {
                yield return null;
                NtfUtils.notifications.PostNotification(Utils.showConfirmDialogNtf, null, dialogReference);
            }

            while (dialogReference.result == DialogResult.Waiting)
            {
                yield return null;
            }

            // The flag is set before opening the menu, and FinishExchangeItems clears it when the
            // player is done.
            _extraItemMenuIsOpen = true;
            _extraUIHandler.OpenItemExchangeMenu(lootedItems.ToArray());

            while(_extraItemMenuIsOpen)
            {
                yield return null;
            }
        }

        else
        {
            foreach (BaseWearableSO lootedItem in lootedItems)
            {
                run.playerData.AddNewItem(lootedItem);
            }
        }

        _combatLootingHasFinished = true;
    }

    /// <summary>
    /// Writes the whole game data held by the information holder through the save manager.
    /// </summary>
    private void SaveOverworldProgress()
    {
        SaveManager.FullSaveGameData(_informationHolder.Game);
    }

    private IEnumerator GenerateChests(RunDataSO run, int chestRoomCount)
    {
        yield return null;
    }

    private IEnumerator GenerateShops(RunDataSO run, int shopRoomCount)
    {
        yield return null;
    }

    private IEnumerator GenerateEnemyBundles(RunDataSO run, int enemyRoomCount, int bossRoomCount, MapRoomSelectorSO mapRoomSelector)
    {
        yield break;
    }

    #endregion

    #region Corroutine Helper

    /// <summary>
    /// Only waits until the player answers the dialog. Callers use it when the answer changes
    /// nothing.
    /// </summary>
    private IEnumerator WaitForConfirmation(ConfirmDialogReference dialogReference)
    {
        while (dialogReference.result == DialogResult.Waiting)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Opens the item exchange menu once the dialog is answered, whatever the answer was.
    /// </summary>
    private IEnumerator OpenExchangeItemsOnConfirmation(ConfirmDialogReference dialogReference, BaseWearableSO[] loot)
    {
        while (dialogReference.result == DialogResult.Waiting)
        {
            yield return null;
        }

        _extraUIHandler.OpenItemExchangeMenu(loot);
    }

    #endregion

    #region OnPressEvents

    public void OnMutePressed()
    {
        _soundManager.MuteOverworld();
    }

    /// <summary>
    /// Marks every room of the current zone as known and solved, then has the minimap reveal all
    /// connections.
    /// </summary>
    public void OnUnlockMapPressed()
    {
        RoomData[] aux = _informationHolder.Run.CurrentZoneData.RoomsData;
        for (int i = 0; i < aux.Length; ++i)
        {
            RoomData room = aux[i];

            room.IsKnown = true;
            room.HasBeenSolved = true;
        }

        _miniMap.DebugDiscoverConnections();
    }

    #endregion


    /// <summary>
    /// Holds the current run and the game data, and reaching them through it lets every handler
    /// here share one run state.
    /// </summary>
    [Header("Information Holder")]
    [SerializeField] private GameInformationHolder _informationHolder;

    [Header("Sound")]
    [SerializeField] private AudioControllerSO _soundManager;

    [Header("Handlers")]
    [SerializeField] private OverWorldTransitionHandler _transitionHandler;

    [Header("UI Handlers")]
    [SerializeField] private MiniMapManager _miniMap;
    [SerializeField] private OverworldMainUIHandler _mainUIHandler;
    [SerializeField] private OverworldExtraUIHandler _extraUIHandler;
    [SerializeField] private OverworldLootUIHandler _lootUIHandler;
    [SerializeField] private ConfirmDialogHandler _confirmDialogHandler;
    [SerializeField] private DragPointerUIHandler _dragPointerHandler;

    [Header("Dialogue")]
    [SerializeField] private DialogueHandler _dialogueHandler;

    [Header("Fade")]
    [SerializeField] private BlackScreenHandler _fadeSystem;

    /// <summary>
    /// Shared asset that carries the party, enemy bundle and return scene into combat, and the
    /// combat results back to ProcessCombatLoot.
    /// </summary>
    [Header("Overworld Combat shared Content")]
    [SerializeField] private OverworldCombatSharedDataSO _preCombatData;


    //initialization
    public CharacterSO mainCharacter;
    /// <summary>
    /// Pool for a new run. Two entries are picked from it at random.
    /// </summary>
    public CharacterSO[] startingCharacters;

    [BasicEncounterRef]
    public string[] testNPCPathNames; // these are not used!

    /// <summary>
    /// The zone's environment instance, created by InitializeZone or LoadOverworld and used by room
    /// transitions.
    /// </summary>
    private OverworldEnvironmentHandler _OwEnvHandler;

    /// <summary>
    /// True while Transitioning runs, and TravelToRoom ignores requests while it is set.
    /// </summary>
    private bool _inTransition;
    /// <summary>
    /// Set by ProcessCombatLoot when it ends, then read and reset by LoadAfterCombat.
    /// </summary>
    private bool _combatLootingHasFinished;
    /// <summary>
    /// True while the post-combat item exchange menu is open, and cleared by FinishExchangeItems.
    /// </summary>
    private bool _extraItemMenuIsOpen;
}
