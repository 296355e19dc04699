// "OWBG_Scene": the overworld, its OverworldManagerBG with the HUD (currency, timer, Bosch, card bubbles, portal),
// the party, shop, fools and rank-up menus, the item exchange and loot screens, the confirm dialog, the unlock getter and the pause menu.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Builds overworld scenes: a canvas with the dialogue parts, a manager of type T, and then the
/// HUD, party, menus, unlock getter and pause menu read from the manager's fields. Each builder
/// fetches a filled part with SceneKit.Get and adds buttons, rows and labels. Parts are then stored
/// with Replace, which only deactivates the object the field held, or with Own, which makes a new
/// child for that owner. SpriteName labels report the sprite on an Image or SpriteRenderer by name.
/// Build&lt;T&gt; and BuildMenus are internal, so other overworld scenes share them.
/// </summary>
public static class OverworldScene
{
    [Scene("OWBG_Scene")]
    static void Build() => Build<OverworldManagerBG>();

    // The overworld with manager T: the tutorial's and the good ending's managers have the same fields.
    internal static T Build<T>() where T : Component
    {
        var canvas = SceneKit.Make<Canvas>("Canvas").transform;
        DialogueParts.Build(canvas);
        var manager = SceneKit.Make<T>("Overworld", canvas);
        // These scene names are what the manager is given to load when leaving to the main menu or
        // to combat.
        SceneKit.Set(manager, "_mainMenuSceneName", "MainMenu_Scene");
        SceneKit.Set(manager, "_combatSceneName", "CombatScene");

        BuildHud((OverworldUIHandler)SceneKit.Get(manager, "_overworldUIHandler"));
        BuildParty((OverworldCharactersManager)SceneKit.Get(manager, "_characterVisuals"));
        BuildMenus(manager);
        if (!(manager is GoodEndingOverworldManagerBG)) // the good ending's has no unlock getter
            MainMenuScene.AchievementGetter((AchievementGetterUIHandler)SceneKit.Get(manager, "_achievementGetterHandler")); // as in the main menu
        BuildPause(manager, canvas);
        // The extra UI and boss versus handlers are hidden last, after BuildMenus has filled the
        // extra UI handler's two exchanges.
        foreach (var menu in new[] { "_extraUIHandler", "_bossVSHandler" })
            ((Component)SceneKit.Get(manager, menu)).gameObject.SetActive(false);
        return manager;
    }

    // Currency, timer, the Bosch button, the card bubbles (one a pile) and the portal to the next zone.
    static void BuildHud(OverworldUIHandler hud)
    {
        // Own makes a new Coins layout under the HUD and deactivates the one the field held.
        Own<PriceUILayout>(hud, "_playerMoneyLayout", "Coins");
        var bosch = SceneKit.Button("Bosch", hud.transform, hud.OnBoschButtonClicked);
        // The Bosch button becomes the HUD's _pileButton and starts non-interactable.
        Replace(hud, "_pileButton", bosch);
        bosch.interactable = false;
        SceneKit.Set(hud, "_boschShowAnimName", "BoschShow");
        SceneKit.Set(hud, "_boschHideAnimName", "BoschHide");
        // The Animation's clip array is set through its serialized m_Animations field to two empty
        // clips; their names must match the show and hide names set just above for the handler to
        // find them.
        SceneKit.Set(SceneKit.Get(hud, "_boschButtonAnimation"), "m_Animations", new[] { new AnimationClip { name = "BoschShow" }, new AnimationClip { name = "BoschHide" } });

        // The card bubble template is a CardVisuals with a button whose click calls the card's own
        // OnCardClicked; the icon is both its _portalContents and the image its label names.
        var template = SceneKit.Make<CardVisuals>("Card", hud.transform);
        var holder = SceneKit.Make<Button>("CardButton", template.transform);
        holder.onClick.AddPersistentListener(template, nameof(CardVisuals.OnCardClicked));
        var icon = SceneKit.Make<Image>("Icon", holder.transform);
        Replace(template, "_holderButton", holder);
        SceneKit.Set(template, "_portalContents", icon);
        SceneKit.Make<SpriteName>("Label", holder.transform).Image = icon;
        // The template is hidden before it replaces _cardBubbleTemplate.
        template.gameObject.SetActive(false);
        Replace(hud, "_cardBubbleTemplate", template);

        var portal = (PortalVisuals)SceneKit.Get(hud, "_portalBubble");
        var portalButton = SceneKit.Button("Portal", portal.transform, portal.OnPortalClicked);
        Replace(portal, "_holderButton", portalButton);
        // The portal bubble starts hidden, with its new button as _holderButton.
        portal.gameObject.SetActive(false);
    }

    // The party on the overworld: a place a party slot for the characters that walk and for those that stay.
    static void BuildParty(OverworldCharactersManager party)
    {
        // There are two passes, one for each field: five movable slots and five stationary slots,
        // each made under its own holder.
        foreach (var (field, holder) in new[] { ("_movableCharacters", "_charactersMovableHolder"), ("_staticCharacters", "_characterStationaryHolder") })
        {
            var characters = new CharacterInOverworld[5];
            for (int i = 0; i < characters.Length; i++)
            {
                // These holder fields are read as Transforms, unlike the GameObject holders
                // elsewhere, so the cast differs.
                characters[i] = SceneKit.Make<CharacterInOverworld>("PartySlot" + i, ((Transform)SceneKit.Get(party, holder)));
                var renderer = (SpriteRenderer)SceneKit.Get(characters[i], "_spriteRenderer");
                // The label follows the slot's SpriteRenderer rather than a UI Image.
                SceneKit.Make<SpriteName>("Label", characters[i].transform).Renderer = renderer;
                characters[i].gameObject.SetActive(false);
            }
            SceneKit.Set(party, field, characters);
        }
    }

    // The menus an overworld manager holds (the developer overworld's too): main menus, loot, confirm dialog, item and member exchange.
    internal static void BuildMenus(Component manager)
    {
        // Both exchanges are read from _extraUIHandler; the item exchange is found one level
        // deeper, through its _itemExMenu field.
        BuildMainMenus((OverworldMainUIHandler)SceneKit.Get(manager, "_mainUIHandler"));
        BuildLoot((OverworldLootUIHandler)SceneKit.Get(manager, "_lootUIHandler"));
        BuildConfirmDialog((ConfirmDialogHandler)SceneKit.Get(manager, "_confirmDialogHandler"));
        BuildItemExchange((ItemExchangeUIMenu)SceneKit.Get(SceneKit.Get(manager, "_extraUIHandler"), "_itemExMenu"));
        BuildCharacterExchange((OverworldExtraUIHandler)SceneKit.Get(manager, "_extraUIHandler"));
    }

    static void BuildMainMenus(OverworldMainUIHandler main)
    {
        var shop = (ShopMenuUIHandler)SceneKit.Get(main, "_shopMenu");
        Own<PriceUILayout>(shop, "_playerCurrency", "Coins");
        // Six shop slots; slot copies i so that each lambda keeps its own index.
        var items = new ShopItemUILayout[6];
        for (int i = 0; i < items.Length; i++)
        {
            int slot = i;
            items[i] = SceneKit.Make<ShopItemUILayout>("ShopItem" + i, shop.transform);
            var button = (Button)SceneKit.Get(items[i], "_itemButton");
            // Click buys, pointer enter shows and pointer exit hides the item at slot, the
            // layout's position in _shopItemUILayouts.
            button.onClick.AddListener(() => shop.TryBuyItem(slot));
            SceneKit.OnPointer(button, EventTriggerType.PointerEnter, () => shop.TryShowItem(slot));
            SceneKit.OnPointer(button, EventTriggerType.PointerExit, shop.TryHideItem);
            SceneKit.Set(items[i], "_name", SceneKit.Make<TextMeshProUGUI>("Name", button.transform));
            Own<PriceUILayout>(items[i], "_priceLayout", "Price");
        }
        SceneKit.Set(shop, "_shopItemUILayouts", items);
        // Each menu gets its own information panel from the shared ExtraPanel builder.
        SceneKit.Set(shop, "_extraInfoHandler", MainMenuScene.ExtraPanel(shop.transform));

        var fools = (FoolsMenuUIHandler)SceneKit.Get(main, "_foolsMenu");
        Own<PriceUILayout>(fools, "_playerCurrency", "Coins");
        var foolLayouts = new FoolUILayout[3];
        for (int i = 0; i < foolLayouts.Length; i++)
        {
            int slot = i;
            foolLayouts[i] = SceneKit.Make<FoolUILayout>("Fool" + i, fools.transform);
            var button = (Button)SceneKit.Get(foolLayouts[i], "_foolButton");
            button.onClick.AddListener(() => fools.TryBuyFool(slot));
            var character = Own<CharacterUILayout>(foolLayouts[i], "_characterUILayout", "Character");
            SceneKit.Set(character, "_name", SceneKit.Make<TextMeshProUGUI>("Name", button.transform));
            Own<PriceUILayout>(foolLayouts[i], "_priceLayout", "Price");
            var info = ((GameObject)SceneKit.Get(foolLayouts[i], "_infoHolder")).transform;
            // Each fool's info holder gets three ability rows and two passive rows, named like
            // "Fool 1 Ability 1"; they post FoolsInfoAbility or FoolsInfoPassive and hide with
            // FoolsHide.
            SceneKit.Set(foolLayouts[i], "_abilityUILayouts", Rows<AbilityUILayout>(info, $"Fool {i + 1} Ability ", 3, OverworldExtraInfoType.FoolsInfoAbility, OverworldHideExtraInfoType.FoolsHide));
            SceneKit.Set(foolLayouts[i], "_passiveUILayouts", Rows<PassiveUILayout>(info, $"Fool {i + 1} Passive ", 2, OverworldExtraInfoType.FoolsInfoPassive, OverworldHideExtraInfoType.FoolsHide));
        }
        SceneKit.Set(fools, "_foolUILayouts", foolLayouts);
        SceneKit.Set(fools, "_extraInfoHandler", MainMenuScene.ExtraPanel(fools.transform));

        var rank = (RankUpMenuUIHandler)SceneKit.Get(main, "_rankUpMenu");
        Own<PriceUILayout>(rank, "_playerPriceLayout", "Coins");
        Own<PriceUILayout>(rank, "_rankPriceLayout", "RankPrice");
        var members = new RankUpCharacterUILayout[5];
        for (int i = 0; i < members.Length; i++)
        {
            int slot = i;
            members[i] = SceneKit.Make<RankUpCharacterUILayout>("Member" + i, rank.transform);
            // Each member button selects its party slot, 0 to 4, in the rank-up menu.
            SceneKit.Button("Member " + (i + 1), members[i].transform, () => rank.SelectPartySlot(slot));
            SceneKit.Make<SpriteName>("Label", members[i].transform).Image = (Image)SceneKit.Get(members[i], "_image");
        }
        SceneKit.Set(rank, "_simpleCharUILayouts", members);
        var ranks = SceneKit.Make<HorizontalLayoutGroup>("Rank", rank.transform).transform; // the member's rank and the next
        foreach (var text in new[] { "_lowRankText", "_highRankText" })
            ((Component)SceneKit.Get(rank, text)).transform.SetParent(ranks, false);
        // Two passes build the current rank's panel and the next rank's, the second with names
        // prefixed "Next Rank ". The rows are given None types, so the pointer handlers below call
        // the rank menu with the ability's index instead; both panels report through the same
        // methods.
        foreach (var (info, extra, prefix) in new[] { ("_lowRankInfoHandler", "_lowRankExtraInfoHandler", ""), ("_highRankInfoHandler", "_highRankExtraInfoHandler", "Next Rank ") })
        {
            var abilities = MemberInfo<SimplePartyCharacterInformationUIHandler>(rank, info, prefix, OverworldExtraInfoType.None, OverworldExtraInfoType.None, OverworldExtraInfoType.None, OverworldHideExtraInfoType.None);
            for (int i = 0; i < abilities.Length; i++)
            {
                int slot = i;
                SceneKit.OnPointer(abilities[i], EventTriggerType.PointerEnter, () => rank.TryShowInfoAbilityExtra(slot));
                SceneKit.OnPointer(abilities[i], EventTriggerType.PointerExit, rank.TryHideExtraInformation);
            }
            // Each rank panel has its own extra information panel, stored in the matching field.
            SceneKit.Set(rank, extra, MainMenuScene.ExtraPanel(rank.transform));
        }
        // Rank Up starts non-interactable.
        var rankUp = SceneKit.Button("Rank Up", rank.transform, rank.RankUpCharacter);
        rankUp.interactable = false;
        Replace(rank, "_rankUpButton", rankUp);

        BuildPartyMenu((PartyMenuUIHandler)SceneKit.Get(main, "_partyMenu"));
        SceneKit.Button("Close", main.transform, main.CloseMenu);
        // The four sub-menus are hidden once they are all built.
        foreach (var menu in new Component[] { shop, fools, rank, (Component)SceneKit.Get(main, "_partyMenu") })
            menu.gameObject.SetActive(false);
        // The Party and Items buttons go on the main handler's parent, so they stay visible while
        // the main handler itself is hidden.
        var hud = main.transform.parent;
        SceneKit.Button("Party", hud, () => main.OpenMenu(OverworldMainUIType.PartyCharacter));
        SceneKit.Button("Items", hud, () => main.OpenMenu(OverworldMainUIType.PartyItem));
        main.gameObject.SetActive(false);
    }

    // The party menu: the party's five slots, the members list and the items list, each slot a drag source and target.
    static void BuildPartyMenu(PartyMenuUIHandler party)
    {
        Own<PriceUILayout>(party, "_playerPrice", "Coins");
        // The menu has five active party slots and ten member slots, each made under its handler.
        var partySlots = Slots<InteractablePartyCharacterUILayout>(party, "_activePartyHandler", "_characterUILayouts", "Party", 5);
        var memberSlots = Slots<InteractablePartyCharacterUILayout>(party, "_partyMembersHandler", "_characterUILayouts", "Member", 10);
        for (int i = 0; i < memberSlots.Length; i++)
        {
            int slot = i;
            // One loop over the ten member slots also wires the five party slots, guarded by i <
            // partySlots.Length.
            if (i < partySlots.Length) SceneKit.OnPointer(partySlots[i], EventTriggerType.PointerClick, () => party.TryShowPartySlotInformation(slot));
            SceneKit.OnPointer(memberSlots[i], EventTriggerType.PointerClick, () => party.TryShowMemberInformation(slot));
        }
        // The items handler gets fourteen item slots.
        Slots<InteractableItemUILayout>(party, "_itemsHandler", "_itemUILayouts", "Item", 14);
        SceneKit.Button("Unequip All", party.transform, party.UnequipAllItems);
        SceneKit.Button("Party Tab", party.transform, () => party.OnTabButtonSelected(true));
        SceneKit.Button("Items Tab", party.transform, () => party.OnTabButtonSelected(false));
        // The party menu's panel has item and passive rows, and posts the PartyInfo types.
        MemberInfo<PartyCharacterInformationUIHandler>(party, "_charInfoHandler", "", OverworldExtraInfoType.PartyInfoAbility, OverworldExtraInfoType.PartyInfoPassive, OverworldExtraInfoType.PartyInfoItem, OverworldHideExtraInfoType.PartyHide);
        SceneKit.Set(party, "_extraInfoHandler", MainMenuScene.ExtraPanel(party.transform));
    }

    // A member's information panel of its own (the kit would share one by all the menus): the member's row (image,
    // name, health, held item), its item, abilities and passives (those the handler has), each a row naming its image,
    // which posts the menu's extra information types when pointed at. Returns the ability rows.
    static AbilityUILayout[] MemberInfo<T>(Component menu, string field, string prefix, OverworldExtraInfoType ability, OverworldExtraInfoType passive, OverworldExtraInfoType item, OverworldHideExtraInfoType hide) where T : Component
    {
        // A new T is made under the menu and replaces the menu's field, whose old object is
        // deactivated.
        var info = SceneKit.Make<T>(prefix + "Member Information", menu.transform);
        Replace(menu, field, info);
        // Mine keeps the character layout only if it is already a child of info; otherwise it
        // makes a new one, so each panel has its own.
        var member = Row(Mine<PartyCharacterUILayout>(info, "_characterUILayout", prefix + "Character"));
        var health = Mine<HealthBarLayout>(member, "_healthBar", "Health");
        // Current health, a "/" text and max health are gathered under the full health group to
        // read like 7/10; the centered max health goes under the max health group.
        var full = ((GameObject)SceneKit.Get(health, "_fullHealthGroup")).transform;
        ((Component)SceneKit.Get(health, "_unitCurrentHealthText")).transform.SetParent(full, false);
        SceneKit.Make<Text>("Slash", full).text = "/";
        ((Component)SceneKit.Get(health, "_unitMaxHealthText")).transform.SetParent(full, false);
        ((Component)SceneKit.Get(health, "_centeredMaxHealth")).transform.SetParent(((GameObject)SceneKit.Get(health, "_maxHealthGroup")).transform, false);
        // The health bar is then moved to the end of the member row's children.
        health.transform.SetAsLastSibling();
        MemberParts(member);
        // Simple panels hold their abilities under _abilityHolder; the others hold them under the
        // panel itself.
        var holder = info is SimplePartyCharacterInformationUIHandler ? ((GameObject)SceneKit.Get(info, "_abilityHolder")).transform : info.transform;
        var abilities = Rows<AbilityUILayout>(holder, prefix + "Ability ", 3, ability, hide);
        SceneKit.Set(info, "_abilityUILayouts", abilities);
        // Only full party panels get an item row and passive rows, so the rank-up panels have
        // abilities only.
        if (info is PartyCharacterInformationUIHandler)
        {
            var itemLayout = Row(Mine<ItemUILayout>(info, "_itemUILayout", prefix + "Item"));
            SceneKit.Set(itemLayout, "_showExtra", item);
            SceneKit.Set(itemLayout, "_hideExtra", hide);
            SceneKit.Set(info, "_passiveUILayouts", Rows<PassiveUILayout>(info.transform, prefix + "Passive ", 2, passive, hide));
        }
        return abilities;
    }

    // Layouts named prefix1..prefixN under parent, each a row naming its image; pointed at, one posts show, then hide.
    static T[] Rows<T>(Transform parent, string prefix, int count, OverworldExtraInfoType show, OverworldHideExtraInfoType hide) where T : Component
    {
        // For example, prefix "Ability " with count 3 gives "Ability 1" to "Ability 3", all
        // sharing the same show and hide types.
        var rows = new T[count];
        for (int i = 0; i < count; i++)
        {
            rows[i] = Row(SceneKit.Make<T>(prefix + (i + 1), parent));
            SceneKit.Set(rows[i], "_showExtra", show);
            SceneKit.Set(rows[i], "_hideExtra", hide);
        }
        return rows;
    }

    // Nothing is drawn: a row lists what its children show, first the name of its image's sprite.
    static T Row<T>(T row) where T : Component
    {
        // The label is made and then moved first, so it comes before the row's other children in
        // the horizontal layout.
        row.gameObject.AddComponent<HorizontalLayoutGroup>();
        var label = SceneKit.Make<SpriteName>("Label", row.transform);
        label.Image = (Image)SceneKit.Get(row, "_image");
        label.transform.SetAsFirstSibling();
        return row;
    }

    // A member's held item (its sprite's name), name and party number, shown and hidden with their holders.
    static void MemberParts(Component member)
    {
        // The held item label follows _itemImage; the name, party number and item image are then
        // moved under their holders, so each one hides with its holder.
        SceneKit.Make<SpriteName>("HeldItem", member.transform).Image = (Image)SceneKit.Get(member, "_itemImage");
        foreach (var (part, holder) in new[] { ("_name", "_nameHolder"), ("_partyNumber", "_inPartyHolder"), ("_itemImage", "_itemHolder") })
            ((Component)SceneKit.Get(member, part)).transform.SetParent(((GameObject)SceneKit.Get(member, holder)).transform, false);
    }

    // owner's field gets a part of its own under it: the one the kit made there, or a new one for the scene's shared one.
    static T Mine<T>(Component owner, string field, string name) where T : Component
    {
        // as T yields null for an empty field or a value of another type. In that case, or when
        // the part sits under another parent, a new part is made under owner and stored; either
        // way it is renamed.
        var part = SceneKit.Get(owner, field) as T;
        if (part == null || part.transform.parent != owner.transform) SceneKit.Set(owner, field, part = SceneKit.Make<T>(name, owner.transform));
        part.name = name;
        return part;
    }

    // Slots named prefix1..prefixN under the handler the owner's field holds, each showing its image's sprite.
    static T[] Slots<T>(object owner, string handlerField, string field, string prefix, int count) where T : DraggableOWLayout
    {
        // Slots are made under the handler and then stored in its field; party member slots also
        // get their name, number and held item arranged.
        var handler = (Component)SceneKit.Get(owner, handlerField);
        var slots = new T[count];
        for (int i = 0; i < count; i++)
        {
            slots[i] = SceneKit.Make<T>(prefix + (i + 1), handler.transform);
            SceneKit.Make<SpriteName>("Label", slots[i].transform).Image = slots[i].SlotImage;
            if (slots[i] is InteractablePartyCharacterUILayout) MemberParts(slots[i]);
        }
        SceneKit.Set(handler, field, slots);
        return slots;
    }

    // The item exchange (loot that doesn't fit): the inventory's slots, the loot row (made from its template), "Done".
    static void BuildItemExchange(ItemExchangeUIMenu exchange)
    {
        // Fourteen inventory slots are made under the exchange's items handler.
        Slots<ExchangeItemUILayout>(exchange, "_itemsHandler", "_itemUILayouts", "Slot", 14);
        var loot = (LootListUIHandler)SceneKit.Get(exchange, "_lootHandler");
        var template = SceneKit.Make<ExchangeItemUILayout>("Loot", loot.transform);
        var label = SceneKit.Make<SpriteName>("Label", template.transform);
        label.Image = template.SlotImage;
        label.NamesParent = true;
        template.gameObject.SetActive(false);
        // The hidden loot template replaces the list's template field.
        Replace(loot, "_itemUILayoutTemplate", template);
        // A drop zone marked LootSlot is added under the loot list.
        SceneKit.Make<ExtraDropHandler>("LootZone", loot.transform).dropType = OWLayoutType.LootSlot;
        SceneKit.Button("Done", exchange.transform, exchange.TryCompleteExchange);
        exchange.gameObject.SetActive(false);
    }

    // The character exchange: the party's ten member slots, the outsiders row (made from its template), "Done". The game
    // opens it only from OverworldExtraUIHandler.TestCharMenu, with the outsiders its scene lists: the "Exchange" button.
    static void BuildCharacterExchange(OverworldExtraUIHandler extra)
    {
        var exchange = (CharacterExchangeUIMenu)SceneKit.Get(extra, "_characterExMenu");
        // Ten member slots, named "Exchange 1" to "Exchange 10".
        Slots<ExchangeCharacterUILayout>(exchange, "_membersHandler", "_characterUILayouts", "Exchange", 10);
        var outsiders = (OutsidersListUIHandler)SceneKit.Get(exchange, "_outsidersHandler");
        var template = SceneKit.Make<ExchangeCharacterUILayout>("Outsider", outsiders.transform);
        var label = SceneKit.Make<SpriteName>("Label", template.transform);
        label.Image = template.SlotImage;
        label.NamesParent = true;
        template.gameObject.SetActive(false);
        Replace(outsiders, "_characterUILayoutTemplate", template);
        SceneKit.Make<ExtraDropHandler>("OutsiderZone", outsiders.transform).dropType = OWLayoutType.OutsiderSlot;
        // The exchange's Done button goes through Replace, so _completeButton points at it.
        Replace(exchange, "_completeButton", SceneKit.Button("Done", exchange.transform, exchange.TryCompleteExchange));
        // The exchange's member panel posts the ExInfo types and hides with ExCharacterHide.
        MemberInfo<PartyCharacterInformationUIHandler>(exchange, "_charInfoHandler", "", OverworldExtraInfoType.ExInfoAbility, OverworldExtraInfoType.ExInfoPassive, OverworldExtraInfoType.ExInfoItem, OverworldHideExtraInfoType.ExCharacterHide);
        SceneKit.Set(exchange, "_extraInfoHandler", MainMenuScene.ExtraPanel(exchange.transform));
        exchange.gameObject.SetActive(false);
        SceneKit.Set(extra, "_testCharList", new[] { LoadedAssetsHandler.GetCharacter("Hans_CH") });
        // A single rank value, 0, goes with the single character in _testCharList.
        SceneKit.Set(extra, "_testCharRankList", new[] { 0 });
        // The Exchange button is made on the extra handler's parent, so it stays visible when the
        // extra handler is hidden.
        SceneKit.Button("Exchange", extra.transform.parent, extra.TestCharMenu);
    }

    static void BuildLoot(OverworldLootUIHandler loot)
    {
        // Each layout is named after its field without the leading underscore; for example,
        // _gainedCurrencyLayout becomes "gainedCurrencyLayout".
        foreach (var field in new[] { "_gainedCurrencyLayout", "_playerCurrencyLayout", "_withLootGainedCurrencyLayout", "_withLootPlayerCurrencyLayout" })
            Own<PriceUILayout>(loot, field, field.TrimStart('_'));
        foreach (var list in new[] { "_casualtiesHandler", "_lootHandler" }) // a list of its own each
            Own<CombatInformationListUIHandler>(loot, list, list.TrimStart('_'));
        SceneKit.Button("Continue", loot.transform, loot.OnContinuePressed);
        loot.gameObject.SetActive(false);
    }

    static void BuildConfirmDialog(ConfirmDialogHandler dialog)
    {
        // Confirm and Cancel each get a TMP label, which the dialog stores as _confirmText and
        // _cancelText.
        var confirm = SceneKit.Make<Button>("Confirm", dialog.transform);
        confirm.onClick.AddListener(dialog.Confirm);
        SceneKit.Set(dialog, "_confirmText", SceneKit.Make<TextMeshProUGUI>("Label", confirm.transform));
        var cancelHolder = (GameObject)SceneKit.Get(dialog, "_cancelHolder");
        // Cancel is made under _cancelHolder, so hiding that holder also hides Cancel.
        var cancel = SceneKit.Make<Button>("Cancel", cancelHolder.transform);
        cancel.onClick.AddListener(dialog.Cancel);
        SceneKit.Set(dialog, "_cancelText", SceneKit.Make<TextMeshProUGUI>("Label", cancel.transform));
        var description = (TMP_Text)SceneKit.Get(dialog, "_descriptionText");
        // The description text moves under its holder and hides with it.
        description.transform.SetParent(((GameObject)SceneKit.Get(dialog, "_descriptionHolder")).transform, false);
        dialog.gameObject.SetActive(false);
    }

    // The pause menu opens on Escape (the "Esc" button stands for the key) through the OverworldInputManager.
    static void BuildPause(Component manager, Transform canvas)
    {
        var pause = (PauseUIHandler)SceneKit.Get(manager, "_pauseHandler");
        SceneKit.Button("Resume", pause.transform, pause.OnResumePressed);
        SceneKit.Button("Settings", pause.transform, pause.OnSettingsPressed);
        SceneKit.Button("Glossary", pause.transform, pause.OnGlossaryPressed);
        SceneKit.Button("Main Menu", pause.transform, pause.OnMainMenuPressed);
        SceneKit.Button("Exit Game", pause.transform, pause.OnExitGamePressed);
        // The pause menu is hidden before its options and glossary are built.
        pause.gameObject.SetActive(false);
        MainMenuScene.Options((OptionsUIHandler)SceneKit.Get(pause, "_optionsMenu")); // as in the main menu
        MainMenuScene.Glossary((GlossaryUIHandler)SceneKit.Get(pause, "_glossaryMenu"));

        var input = (OverworldInputManager)SceneKit.Get(manager, "_inputManager");
        // The action is made in code with no bindings, and its started event runs the input
        // manager's OnEscapePressed.
        var escape = new InputAction("Escape", InputActionType.Button);
        escape.started += input.OnEscapePressed;
        // The action is enabled here so it can raise started when the Esc button fires it.
        escape.Enable();
        SceneKit.Button("Esc", canvas, () => escape.Fire());
    }

    // Sets owner's field to part, the object the kit made for it leaving the scene.
    static void Replace(object owner, string field, Component part)
    {
        ((Component)SceneKit.Get(owner, field))?.gameObject.SetActive(false);
        // The old object is deactivated rather than destroyed, and a null field is skipped; the
        // field is then pointed at part.
        SceneKit.Set(owner, field, part);
    }

    // A part of its own for owner's field (the kit would share one PriceUILayout by all the menus).
    static T Own<T>(object owner, string field, string name) where T : Component
    {
        // This always makes a new part under the owner, then Replace deactivates whatever the
        // field held.
        var part = SceneKit.Make<T>(name, ((Component)owner).transform);
        Replace(owner, field, part);
        return part;
    }
}
