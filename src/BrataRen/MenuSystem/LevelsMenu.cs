/*
 * Level-select screen that builds 99 pooled level buttons once in Awake and keeps their lock state
 * and star fill in step with level data. Button i reads levelDatas[i] for i from 1 to 99, so the
 * data returned by LevelDataManager must reach index 99, and index 0 is never read. The LEVEL_STAR
 * bus event refreshes every button. On appear, the scroll view glides toward the row of the last
 * level reached, and picking a level resets that level's stars to 0 and starts level mode.
 */
using System.Collections;
using System.Collections.Generic;
using Entitas;
using BrataRen.Framework;
using BrataRen.Framework.SceneAttach;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.MenuSystem
{
    public class LevelsMenu : Menu
    {
        public Button close;
        public RectTransform content;
        public ScrollRect scrollRect;

        /// <summary>
        /// Keyed 1 to 99 by level index; UpdateLevelButtons expects every one of those keys to be
        /// present.
        /// </summary>
        private Dictionary<int, LevelButton> levelButtons;

        private void Awake()
        {
            levelButtons = new Dictionary<int, LevelButton>();
            var levelDatas = GameServices.LevelDataManager.GetLevelDatas();
            for (var i = 1; i < 100; i++)
            {
                // lData is declared inside the loop, so each click lambda captures its own level
                // rather than the last one.
                var lData = levelDatas[i];
                var levelButtonObj = ObjectPool.GetInstance().GetObject("LevelButton");
                levelButtonObj.transform.SetParent(content, false);
                levelButtonObj.transform.localScale = Vector3.one;

                var levelButton = levelButtonObj.GetComponent<LevelButton>();
                levelButton.levelButton.onClick.AddListener(() => { OnClickLevelButton(lData.levelId); });
                levelButton.levelText.text = lData.levelId + "";
                levelButton.levelButton.interactable = lData.isUnlocked;
                // Three stars fill the image completely; one star gives about 0.33.
                levelButton.starFillImage.fillAmount = lData.starCount / 3f;
                levelButton.UpdateButtonVisual();
                levelButtonObj.SetActive(true);

                levelButtons.Add(i, levelButton);
            }
        }

        private void Start()
        {
            close.onClick.AddListener(OnClickCloseButton);
            SimpleBus.SubscribeGameEvent(GameEvent.LEVEL_STAR, UpdateLevelButtons);
            // Runs once with null data so the buttons match level data before any LEVEL_STAR
            // event; the handler never reads its argument.
            UpdateLevelButtons(null);
        }

        private void OnDestroy()
        {
            close.onClick.RemoveAllListeners();
            // Clears the listeners of every button under content, which includes each level
            // button's click lambda.
            var buttons = content.transform.GetComponentsInChildren<Button>();
            foreach (var button in buttons)
            {
                button.onClick.RemoveAllListeners();
            }

            SimpleBus.UnSubscribeGameEvent(GameEvent.LEVEL_STAR, UpdateLevelButtons);
        }

        protected override void OnAfterAppear()
        {
            base.OnAfterAppear();
            // Only levels past 9 scroll. For last level 50: column 2, row (50 − 2) / 3 = 16,
            // divided by 33 rows gives about 0.485, so the target is about 0.515. Scroll time is
            // 0.02 s per level capped at 0.2 s, and any level past 9 already reaches the cap.
            if (GameServices.LevelDataManager.GetLastLevelId() > 9)
            {
                var currentLevelId = GameServices.LevelDataManager.GetLastLevelId();
                var column = currentLevelId % 3;
                var activeRow = (float) (GameServices.LevelDataManager.GetLastLevelId() - column) / 3 / 33;

                var scrollTime = Mathf.Min(0.02f * GameServices.LevelDataManager.GetLastLevelId(), 0.2f);
                SceneAttachment.AttachCoroutine(LerpverticalNormalizedPosition(scrollRect, scrollTime, 1 - activeRow));
            }
        }

        private IEnumerator LerpverticalNormalizedPosition(ScrollRect rect, float time, float targetPos)
        {
            var originalPos = rect.verticalNormalizedPosition;
            var originalTime = time;
            while (time > 0.0f)
            {
                time -= Time.deltaTime;
                // Mathf.Lerp clamps its fraction, so a last frame that drives time below zero
                // still yields targetPos.
                rect.verticalNormalizedPosition = Mathf.Lerp(targetPos, originalPos, time / originalTime);

                yield return null;
            }

            rect.verticalNormalizedPosition = targetPos;
        }

        private void UpdateLevelButtons(Dictionary<string, object> data)
        {
            var levelDatas = GameServices.LevelDataManager.GetLevelDatas();
            for (var i = 1; i < 100; i++)
            {
                var lData = levelDatas[i];
                levelButtons[i].levelButton.interactable = lData.isUnlocked;
                levelButtons[i].starFillImage.fillAmount = lData.starCount / 3f;
                levelButtons[i].UpdateButtonVisual();
            }
        }

        private void UpdateUI()
        {
        }

        private void OnClickLevelButton(int level)
        {
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "level_" + level}, {"screen", "level_menu"}
                });

            // The chosen level starts with zero stars whatever it earned before, and then level
            // mode begins.
            Pools.sharedInstance.game.ReplaceLevel(level, 0);
            Main.Instance.Play(GameMode.LEVEL);
            GameServices.Audio.PlayEffect("uitap");
            UpdateUI();
        }

        private void OnClickCloseButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "close"}, {"screen", "level_menu"}
                });
            menuManager.Present<MainMenu>(false);
        }
    }
}
