using System;
using System.Collections.Generic;
using App.Menus;
using Microsoft.Xna.Framework.Graphics;

namespace Game;

/// <summary>
/// A menu page's items and its one selection. The selection, result, is a position among the items
/// that are not hidden, not an index into the items list; -1 means nothing is selected.
/// </summary>
abstract class MenuScreen
{
    protected MainGame engine;

    private MenuPage parentPage;
    private List<MenuItem> items;
    private int result = -1;
    private int prevSelected = 0;

    /// <summary>
    /// The page that Back returns to
    /// </summary>
    public MenuPage ParentPage() => parentPage;
    /// <summary>
    /// The result after the user has selected an item, -1 Means it is in progress, or the user has not finished selecting.
    /// </summary>
    public int SelectedIndex() => result;
    /// <summary>
    /// Is the Current result -1
    /// </summary>
    public bool HasNoSelection() => SelectedIndex() == -1;
    /// <summary>
    /// return the item count
    /// </summary>
    public int ItemCount => items.Count;

    /// <summary>
    /// Creates a new Menu Screen
    /// </summary>
    /// <param name="engine"></param>
    public MenuScreen(MainGame engine)
    {
        this.engine = engine;

        this.items = new List<MenuItem>();

        // Starts on the first shown item rather than the -1 the field begins with, so
        // HasNoSelection is false until something clears it.
        this.result = 0;
        this.prevSelected = 0;
    }

    /// <summary>
    /// Called when the screen is opened
    /// </summary>
    public virtual void OnOpen() { }

    /// <summary>
    /// Back leads to the in-game menu while an episode is running, otherwise to the main menu.
    /// </summary>
    protected void SetParentToRoot()
    {
        if (EpisodeTheme.Ingame)
        {
            SetParentPage(MenuPage.Ingame);
        }
        else
        {
            SetParentPage(MenuPage.Main);
        }
    }

    protected void SetParentPage(MenuPage state)
    {
        this.parentPage = state;
        // This selects Back only if the Back item has already been added; called earlier, it
        // leaves the selection at -1.
        SelectAction(MenuOption.Back);
    }

    protected void AddItem(MenuItem item)
    {
        this.items.Add(item);
    }

    /// <summary>
    /// Get the Menu Option and tries to cast it.
    /// </summary>
    /// <typeparam name="T">The type to cast the item to</typeparam>
    /// <param name="action">the MenuOption to get</param>
    /// <returns></returns>
    public T FindItem<T>(MenuOption action) where T : MenuItem
    {
        // Returns the first item with this option that is also a T. Matches of another type are
        // passed over, and null comes back when none fits.
        foreach (MenuItem item in items)
        {
            if (item.Option == action)
            {
                T t = item as T;
                if (t != null)
                {
                    return t;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Is current selected
    /// </summary>
    /// <param name="action">The MenuOption to get</param>
    /// <returns></returns>
    protected bool IsItemSelected(MenuOption action)
    {
        // result counts shown items, so it is resolved through ItemAt and not through the items
        // list.
        if (result != -1)
        {
            if (ItemAt(result).HasAction && ItemAt(result).Option == action)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The current selected options MenuOption
    /// </summary>
    /// <returns></returns>
    public MenuOption GetSelectedAction()
    {
        if (result == -1)
        {
            return MenuOption.None;
        }
        return ItemAt(result).Option;
    }

    /// <summary>
    /// Set menu option visible but disabled or enabled.
    /// </summary>
    /// <param name="action">The MenuOption to set</param>
    /// <param name="visible">visible value</param>
    public void SetItemState(MenuOption action, bool visible)
    {
        // Every item with this option changes, not only the first.
        foreach (MenuItem item in items)
        {
            if (item.Option == action)
            {
                item.SetVisible(visible);
            }
        }
    }

    /// <summary>
    /// Besides finding the entry this puts it into reading mode; when there is none, nothing starts
    /// and null is returned.
    /// </summary>
    protected KeyboardBindingEntry GetKeyBinding(MenuOption action)
    {
        KeyboardBindingEntry button = FindItem<KeyboardBindingEntry>(action);
        if (button != null)
        {
            button.StartReading();
        }
        return button;
    }

    protected GamepadBindingEntry GetButtonBinding(MenuOption action)
    {
        GamepadBindingEntry item = FindItem<GamepadBindingEntry>(action);
        if (item != null)
        {
            item.StartReading();
        }
        return item;
    }

    /// <summary>
    /// Select Next Item
    /// </summary>
    public void SelectNext()
    {
        // Wrapping needs the number of shown items; hidden ones take no position.
        var count = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (!items[i].Hidden)
                count++;
        }
        // Steps forward and wraps from the last shown item to the first; from -1 it lands on 0.
        // With 3 shown items, 2 goes to 0.
        if (result < count - 1)
        {
            result++;
        }
        else
        {
            result = 0;
        }
        var t = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (!items[i].Hidden)
            {
                if (t == result)
                {
                    // Items without an action are passed over by stepping again, one more position
                    // per call.
                    if (!items[i].HasAction)
                    {
                        this.SelectNext();
                    }
                    return;
                }
                t++;
            }
        }
    }

    /// <summary>
    /// Selects Previous Item
    /// </summary>
    public void SelectPrevious()
    {
        var count = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (!items[i].Hidden)
                count++;
        }
        // Steps back and wraps from the first shown item to the last; from -1 it also lands on the
        // last, count - 1.
        if (result > 0)
        {
            result--;
        }
        else
        {
            result = count - 1;
        }
        var t = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (!items[i].Hidden)
            {
                if (t == result)
                {
                    // Items without an action are passed over by stepping back again.
                    if (!items[i].HasAction)
                    {
                        this.SelectPrevious();
                    }
                    return;
                }
                t++;
            }
        }
    }

    /// <summary>
    /// Select Item
    /// </summary>
    /// <param name="index">The Index to select</param>
    public void SelectIndex(int index)
    {
        // A negative index clears the selection without touching the list, as does an item without
        // an action.
        if (index > -1 && items[index].HasAction)
        {
            this.result = index;
        }
        else
        {
            this.result = -1;
        }
    }

    /// <summary>
    /// Select Item
    /// </summary>
    /// <param name="action">The Menu Option to select</param>
    public void SelectAction(MenuOption action)
    {
        // Cleared first so an option that is missing or has no action leaves nothing selected.
        result = -1;
        // Stops at the first null from ItemAt, past the last shown item. When several shown items
        // share the option, the last one with an action wins.
        for (int i = 0; ItemAt(i) != null; i++)
        {
            if (ItemAt(i).Option == action)
            {
                if (ItemAt(i).HasAction)
                {
                    result = i;
                }
            }
        }
    }

    /// <summary>
    /// The shown item at the index that result counts, hidden items left out
    /// </summary>
    /// <param name="index">Index among the shown items</param>
    /// <returns>The item, null past the last one</returns>
    private MenuItem ItemAt(int index)
    {
        foreach (MenuItem item in items)
        {
            // The decrement runs only for shown items because && stops at a hidden one, so index
            // counts shown items: with [A, hidden B, C], ItemAt(1) is C.
            if (!item.Hidden && index-- == 0)
            {
                return item;
            }
        }
        return null;
    }

    public void SelectItemAtMouse()
    {
        // With the pointer outside the window horizontally, the selection is kept as it was.
        if (Input.Mouse.Position.X > 0 && Input.Mouse.Position.X < DisplayWindow.Width)
        {
            // Cleared first so pointing between rows or at a row without an action selects
            // nothing.
            result = -1;
            int t = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].Hidden)
                {
                    // Rows are MenuItem.Height tall from StartPosition.Y, the same layout
                    // DrawItems uses, and t counts rows without an action too. The bounds are
                    // strict: with start 100 and height 20, row 2 takes Y 141 to 159, and 140 hits
                    // no row.
                    if (items[i].HasAction && Input.Mouse.Position.Y > MenuManager.StartPosition.Y + t * MenuItem.Height && Input.Mouse.Position.Y < MenuManager.StartPosition.Y + (t + 1) * MenuItem.Height)
                    {
                        result = t;
                        break;
                    }
                    t++;
                }
            }
        }
    }

    public void ActivateBack()
    {
        // Replaces whatever was selected; without a Back item nothing is selected and nothing is
        // activated.
        SelectAction(MenuOption.Back);
        if (result != -1)
        {
            ItemAt(result).Select();
        }
    }

    public void ActivateSelected()
    {
        if (result != -1)
        {
            // The same walk as ItemAt: Select goes to the shown item at position result.
            int t = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].Hidden)
                {
                    if (t == result)
                    {
                        items[i].Select();
                    }
                    t++;
                }
            }
        }
    }

    /// <summary>
    /// Handles MoveLeft input
    /// </summary>
    public virtual void AdjustLeft()
    {
        if (result != -1)
        {
            ItemAt(result).AdjustLeft();
        }
    }

    /// <summary>
    /// Handles MoveRight input
    /// </summary>
    public virtual void AdjustRight()
    {
        if (result != -1)
        {
            ItemAt(result).AdjustRight();
        }
    }

    /// <summary>
    /// Has the result Changed between frames
    /// </summary>
    /// <returns></returns>
    public bool SelectionChanged()
    {
        // True only when the selection moved onto an item. A move to -1 reports false but is still
        // recorded, so going back to the earlier item then reports a change. Each call consumes
        // the change, so call it once per frame.
        bool changed = prevSelected != result && !(result == -1);
        prevSelected = result;
        return changed;
    }

    /// <summary>
    /// Draw Option Items
    /// </summary>
    /// <param name="spriteBatch"></param>
    /// <param name="sprite"></param>
    public void DrawItems(SpriteBatch spriteBatch, AnimatedSprite sprite)
    {
        int t = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (!items[i].Hidden)
            {
                // Row t gets frame t of the sprite, or null when there is no sprite, and is
                // highlighted when t equals result.
                items[i].DrawItem(spriteBatch, sprite?.GetFrame(t), MenuManager.StartPosition.Y + t * MenuItem.Height, t == result);
                t++;
            }
        }
    }
}
