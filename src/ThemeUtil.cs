/*
 * Holds two built-in themes and finds one by id, falling back to the first when no id matches.
 * LoadTheme sets the camera background at once and passes the theme to the pool with ReplaceTheme;
 * ChangeThemeSystem then recolours the board tiles and removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.PaintTower;

public static class ThemeUtil
{
    public static List<ThemeData> Themes = new List<ThemeData>{
        new ThemeData(0, new Color32(235, 241, 246, 255), new Color32(105, 128, 155, 66), new Color32(235, 241, 246, 204)) ,
        new ThemeData(1, new Color32(15, 22, 29, 255), new Color32(105, 128, 155, 66), new Color32(15, 22, 29, 204))
    };

    public static ThemeData GetThemeData(int themeId)
    {
        // 아무것도 찾지 못했을 때 기본값
        var selectedTheme = Themes[0];
        foreach (ThemeData data in Themes)
        {
            if(data.themeId.Equals(themeId))
            {
                selectedTheme = data;
                break;
            }
        }

        return selectedTheme;
    }
    public static void LoadTheme()
    {
        var themeData = GetThemeData(GameServices.ThemeManager.GetThemeId());
        Camera.main.backgroundColor = themeData.background;
        Entitas.Pools.sharedInstance.game.ReplaceTheme(themeData);
    }

    // Themedata를 게임 시작 시 로드한 상태로 가져와서 반환한다.
    public static ThemeData GetLoadedThemeData()
    {
        // Load된 Theme Data
        return GetThemeData(GameServices.ThemeManager.GetThemeId());
    }
}
