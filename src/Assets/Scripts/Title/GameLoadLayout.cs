/*
 * Fills the title screen's load list with one button per saved game and keeps a selected index in
 * step with keyboard navigation and clicks. The chosen slot is handed to TitleSceneController to
 * start the game. Clicking the selected slot a second time submits it; Backspace asks for
 * confirmation before deleting the selected save. Disabling the layout destroys every slot button
 * and schedules the story or career title layout to recheck save data, so each enable rebuilds the
 * list from DataManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace wcbm
{
public class GameLoadLayout : LayoutController
{
    #region Serialized Field

    [SerializeField] private LoadSlot loadSlotPrefab;

    [SerializeField] private Slider sliderBar;

    [SerializeField] private GameObject sliderHandle;

    [SerializeField] private ScrollRect scrollRect;

    [SerializeField] private Transform content;

    [SerializeField] private GameObject loadingPanel;

    #endregion

    #region Private Field

    private List<LoadSlot> loadSlots = new List<LoadSlot>();

    /// <summary>
    /// Index into loadSlots; ChangeSelectedSlot sets it from the clicked button's sibling index.
    /// </summary>
    private int selectedSlot;

    /// <summary>
    /// Index of the last clicked slot; -1 means nothing has been clicked, so a first click only
    /// selects, and clicking the same slot again submits it.
    /// </summary>
    private int currentSelectedSlot = -1;

    private float scrollValue;
    
    #endregion

    public bool IsStory = false;

    public TitleSceneController Controller => controller as TitleSceneController;

    protected override void OnEnable()
    {
        base.OnEnable();

        sliderBar.onValueChanged.AddListener(OnMoveSlider);
        // The scroll handle appears only when there are three or more saves.
        sliderHandle.SetActive(DataManager.GameDatas.Count >= 3);

        var loadedSlot = DataManager.GetMostRecentSlot();

        int numberOfButtons = DataManager.GameDatas.Count;

        selectables = new Selectable[numberOfButtons];

        for (int i = 0; i < DataManager.GameDatas.Count; i++)
        {
            var data = DataManager.GameDatas.ElementAt(i);

            var slot = Instantiate(loadSlotPrefab, content);
            slot.name = $"slot_{data.Key}";
            slot.Setup(data.Value.PlayTime, data.Key, data.Value.GameMode, data.Value.Cash, data.Value.OwnedBoxersCount,data.Value.LastSavedTime);
            slot.Button.onClick.AddListener(() => { ChangeSelectedSlot(slot.transform); });

            loadSlots.Add(slot);

            selectables[i] = slot.GetComponent<CustomButton>();

            // Preselects the most recently saved slot; if no key matches, the previous value is
            // kept.
            if (data.Key == loadedSlot)
                selectedSlot = i;
        }

        if (loadSlots.Count > 0)
            Controller.Scheduler(() => { App.InputManager.StoreSelection(loadSlots[selectedSlot].gameObject); });

        if (App.InputManager != null)
            App.InputManager.OnInput += InputHandler;
    }

    private void InputHandler(Key obj)
    {
        switch (obj)
        {
            case Key.Backspace:
                Delete();
                break;
        }
    }

    private void ChangeSelectedSlot(Transform transform)
    {
        selectedSlot = transform.GetSiblingIndex();

        if (currentSelectedSlot == selectedSlot)
        {
            Submit();
            return;
        }

        currentSelectedSlot = selectedSlot;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (App.InputManager != null)
            App.InputManager.OnInput -= InputHandler;

        sliderBar.onValueChanged.RemoveListener(OnMoveSlider);
        selectables = null;

        foreach (var slot in loadSlots)
        {
            Destroy(slot.gameObject);
        }

        currentSelectedSlot = -1;
        loadSlots.Clear();

        if (IsStory)
            Controller.Scheduler(() =>
            {
                FindObjectOfType<TitleStoryLayout>(true).RecheckGameData();
            });
        else
            Controller.Scheduler(() =>
            {
                FindObjectOfType<TitleCareerLayout>(true).RecheckGameData();
            });
    }

    public void OnMoveSlider(float value)
    {
        // Slider value 0 maps to the top of the list and 1 to the bottom; for example, 0.25 sets
        // the vertical position to 0.75.
        scrollRect.normalizedPosition = (1 - value) * Vector2.up;
    }

    public void ScrollSlider(float value)
    {
        var sliderValue = scrollRect.normalizedPosition.y;
        // Subtracts from the vertical position and clamps it to 0..1, so a positive value scrolls
        // down; 0.9 with a value of 0.2 gives 0.7.
        scrollRect.normalizedPosition = (Mathf.Clamp(sliderValue - value, 0.0f, 1.0f)) * Vector2.up;
    }

    protected override void ChangeSelectionVertically(int dir)
    {
        // Clamped, so moving past either end stays on the first or last slot.
        selectedSlot = Mathf.Clamp(selectedSlot + dir, 0, loadSlots.Count - 1);
        App.InputManager.StoreSelection(loadSlots[selectedSlot].gameObject);
    }
    
    public void ChangeSelection(int dir)
    {
        ChangeSelectionVertically(dir);
    }
    
    public override void Submit()
    {
        loadingPanel.SetActive(true);

        try
        {
            // If starting the game throws, the loading panel is hidden again.
            if (loadSlots.Count > 0)
                Controller.OnGameLoaded(Controller.CurrentGameMode, loadSlots[selectedSlot].SaveSlot);
        }
        catch
        {
            loadingPanel.SetActive(false);
        }
    }

    public override void Delete(System.Action callback = null)
    {
        App.AlertManager.ShowPrompt("Delete", "Are you sure you want to delete the current save slot?",
            "Confirm", "Decline", OnDeleteConfirmed, OnDeleteDecline);
    }

    private void OnDeleteConfirmed()
    {
        var curSlot = loadSlots[selectedSlot];

        DataManager.DeleteSlot(Controller.CurrentGameMode, curSlot.SaveSlot);

        loadSlots.Remove(curSlot);
        Destroy(curSlot.gameObject);

        Debug.Log($"Load Data: Slot {selectedSlot} has been deleted!");
        Debug.Log($"Load Data: There are {loadSlots.Count} remaining.");
        
        // Once the last save is gone, the layout returns to the previous one; otherwise the
        // selection moves to the first remaining slot.
        if (loadSlots.Count == 0)
        {
            App.InputManager.ClearSelection();
            DataManager.CurrentSaveSlot = 0;
            Controller.GoToPreviousLayout();
        }
        else
        {
            if (loadSlots.Count > 0)
            {
                App.InputManager.StoreSelection(loadSlots[0].gameObject);

                selectedSlot = 0;
            }

            DataManager.CurrentSaveSlot = (byte) (loadSlots.Count - 1);
            sliderHandle.SetActive(DataManager.GameDatas.Count >= 3);
        }
    }

    private void OnDeleteDecline()
    {
        App.InputManager.StoreSelection(loadSlots[selectedSlot].gameObject);
    }
}
}
