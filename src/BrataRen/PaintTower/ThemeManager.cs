/*
 * Stores the current theme id under "themeid", switches between themes 0 and 1, and reloads the
 * theme through ThemeUtil on each switch.
 */
namespace BrataRen.PaintTower
{
    using BrataRen.Framework.Services;

    public class ThemeManager : IService
    {
        #region MEMBERS

        private int themeId;

        #endregion

        #region FRAMEWORK METHODS

        public void Awake()
        {
            this.themeId = GameServices.DB.GetInt("themeid", 0);
            // Writes the loaded value straight back, so a fresh install stores theme 0.
            this.SetThemeId(this.themeId);
        }

        #endregion

        #region THEME OPERATIONS

        public void ToggleThemeId()
        {
            // Ids other than 0 and 1 are left unchanged, but they are still saved and the theme
            // still reloads.
            switch (this.themeId)
            {
                case 0:
                    {
                        this.themeId = 1;
                        break;
                    }
                case 1:
                    {
                        this.themeId = 0;
                        break;
                    }
            }
            this.SaveTheme();
            ThemeUtil.LoadTheme();
        }

        public void SetThemeId(int id)
        {
            this.themeId = id;
            // Only saves; unlike ToggleThemeId, it does not reload the theme.
            this.SaveTheme();
        }

        public int GetThemeId()
        {
            return this.themeId;
        }

        private void SaveTheme()
        {
            GameServices.DB.SetInt("themeid", this.themeId);
        }

        #endregion

        #region UNUSED METHODS

        public void Destroy()
        {
        }

        public void Start()
        {
        }

        #endregion
    }
}
