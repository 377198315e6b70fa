/*
 * Keeps one current full-screen menu plus an ordered stack of popups, chosen from the Menu
 * components under this object. Awake gives every child menu, inactive ones included, a reference
 * back to the manager, and OnEnable runs each menu's pre-enable hook and then presents MainMenu.
 * Present either swaps the full-screen menu or pushes a popup, telling the menu it covers that it
 * is overlaid. Close pops a popup and tells the menu beneath it that it is revealed; those overlay
 * and reveal notices fire only once the popup's transitions end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MenuSystem {

public class MenuManager : MonoBehaviour {

    /// <summary>
    /// The last non-popup menu presented; popups never replace it, and it stays null until the
    /// first Present.
    /// </summary>
    private Menu currentMenu;

    private Menu[] menus;
    /// <summary>
    /// Popups in presentation order, with Last on top; Enqueue removes a menu before re-adding it,
    /// so a menu sits in the list at most once.
    /// </summary>
    private LinkedList<Menu> popups;

    void Awake() {
        // Awake runs before OnEnable, so every menu has its manager and transition controllers
        // before MainMenu is first presented.
        InitializeMenus();
    }

    void OnEnable() {
        InitBeforeEnable();
        // Runs on every enable; if MainMenu is already current, Present returns early.
        Present<MainMenu>();
    }

    private void InitializeMenus() {
        menus = GetAll();
        for (int i = 0; i < menus.Length; i++) {
            menus[i].Initialize(this);
        }
        popups = new LinkedList<Menu>();
    }

    private void InitBeforeEnable() {
        menus = GetAll();
        for (int i = 0; i < menus.Length; i++) {
            menus[i].InitStartBeforeEnable();
        }
    }

    public Menu[] GetAll() {
        // Passing true includes inactive menus, which matters because menus stay inactive until
        // OnWillAppear activates them.
        return GetComponentsInChildren<Menu>(true);
    }

    private Menu Get<T>() where T : Menu {
        // First throws when no child menu is of type T.
        return menus.OfType<T>().First();
    }

    public void Present<T>(bool waitAnimationEnd = false) where T : Menu {
        Menu requestedMenu = Get<T>();
        if ((requestedMenu) == null) {
            return;
        }
        // A popup is never currentMenu, so presenting an open popup again replays its appear
        // transition and moves it to the top of the stack.
        if ((currentMenu) == requestedMenu) {
            return;
        }
        if (currentMenu != null) {
            if (requestedMenu.IsPopup) {
                Menu menuToBeOverlaid = currentMenu;
                // The covered menu is the topmost popup if there is one, otherwise the full-screen
                // menu.
                if (popups.Count > 0) {
                    menuToBeOverlaid = popups.Last();
                }
                menuToBeOverlaid.OnWillBeOverlaid();
                requestedMenu.OnWillAppear(() => menuToBeOverlaid.OnIsOverlaid());
                Enqueue(requestedMenu);
            } else {
                if (waitAnimationEnd) {
                    // Waiting chains the calls: the new menu starts appearing only after every
                    // disappear transition of the old one ends and it is deactivated; otherwise
                    // both transitions run at once.
                    currentMenu.OnWillDisappear(() => requestedMenu.OnWillAppear());
                } else {
                    currentMenu.OnWillDisappear();
                    requestedMenu.OnWillAppear();
                }
            }
        } else {
            // With no current menu the requested menu is simply shown, with no overlay notice and
            // no stack entry.
            requestedMenu.OnWillAppear();
        }
        if (!requestedMenu.IsPopup) {
            currentMenu = requestedMenu;
        }
    }

    public void Close<T>() where T : Menu {
        Menu requestedMenu = Get<T>();
        if ((requestedMenu == null)) {
            return;
        } else {
            if (!requestedMenu.IsPopup) {
                return;
            }
        }
        // Dequeue runs first so that Last is then the popup beneath; with stack [A, B], closing B
        // reveals A, and closing A from [A] reveals the full-screen menu.
        Dequeue(requestedMenu);
        Menu menuToBeRevealed = currentMenu;
        if (popups.Count > 0) {
            menuToBeRevealed = popups.Last();
        }
        menuToBeRevealed.OnWillBeRevealed();
        requestedMenu.OnWillDisappear(() => menuToBeRevealed.OnIsRevealed());
    }

    public void CloseAll() {
        // Walks from top to bottom so the newest popup closes first; removing element i leaves the
        // indexes below it unchanged. No reveal hooks are called here.
        for (int i = popups.Count - 1; i >= 0; --i) {
            var requestedMenu = popups.ElementAt(i);
            Dequeue(requestedMenu);
            requestedMenu.OnWillDisappear();
        }
    }

    public void CloseAllOtherPopups<T>() where T : Menu {
        for (int i = popups.Count - 1; i >= 0; --i) {
            var requestedMenu = popups.ElementAt(i);
            // Popups of type T keep their place in the stack.
            if (requestedMenu is T) {
                continue;
            }
            Dequeue(requestedMenu);
            requestedMenu.OnWillDisappear();
        }
    }

    private void Enqueue(Menu menu) {
        if (popups.Contains(menu)) {
            popups.Remove(menu);
        }
        popups.AddLast(menu);
    }

    public void Dequeue(Menu menu) {
        if (popups.Contains(menu)) {
            popups.Remove(menu);
        }
    }

    public Menu GetPresentingPopup() {
        // The null check covers calls made before Awake has created the list.
        if (popups != null && popups.Count > 0) {
            return popups.Last.Value;
        }
        return null;
    }

    public Menu GetPresentingMenu() {
        return currentMenu;
    }

    public LinkedList<Menu> GetPopups() {
        return popups;
    }
}
}
