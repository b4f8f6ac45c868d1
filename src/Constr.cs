/*
 * Collects shared constants and static state for other classes: layer and tag names, Animator
 * parameter names, a gravity value, asset-bundle load paths and two flags. StartUI reads
 * isRealName to let its progress bar advance, and the UI windows build prefab paths from
 * uiPrefabLoadPath.
 */
using UnityEngine;
public class Constr
{
    public const float CheckDodgeOrRunTime = 0.2f;
    #region

    public const string GROUNDLAYER = "Ground";
    public const string CHARACTERLAYER = "Character";
    public const string WALLTAG = "Wall";
    public const string ENEMYTAG = "Enemy";
    #endregion
    #region animator表达式
    /// <summary>
    /// Each string is used as an Animator parameter name, so it must match the parameter in the
    /// controller exactly, including case.
    /// </summary>
    public const string ANIMATOR_ISAIM = "IsAim";
    public const string ANIMATOR_WALK = "Walk";
    public const string ANIMATOR_DODGE = "Dodge";
    public const string ANIMATOR_JUMPDOWN = "JumpDown";
    public const string ANIMATOR_JUMPTYPE = "JumpType";
    public const string ANIMATOR_TWICEJUMPTYPE = "TwiceJumpType";
    public const string ANIMATOR_TWICEJUMP = "TwiceJump";
    public const string ANIMATOR_TWICEJUMPREADYTIMER = "TwiceJumpReadyTimer";
    public const string ANIMATOR_VERTICAL = "AimVertical";
    public const string ANIMATOR_HORIZONTAL = "AimHorizontal";
    public const string ANIMATOR_ATTACK = "Attack";
    public const string ANIMATOR_ATTACKAGAIN = "AttackAgain";
    public const string ANIMATOR_SLIDER = "Slider";
    public const string ANIMATOR_SLIDERFLOAT = "SliderFloat";
    public const string ANIMATOR_ISCLIMB = "IsClimb";
    public const string ANIMATOR_CLIMBOVER = "ClimbOver";
    public const string ANIMATOR_SQUAT = "Squat";
    public const string ANIMATOR_SQUATSPEED = "SquatSpeed";
    public const string ANIMATOR_PRONE = "Prone";
    public const string ANIMATOR_PRONESPEED = "ProneSpeed";
    public const string ANIMATOR_HURT = "Hurt";
    public const string ANIMATOR_HURTAGAIN = "HurtAgain";
    public const string ANIMATOR_DIE = "Die";



    public const float Gravity = 9.8f;
    #endregion

    public static GameObject shoesObject;



    /// <summary>
    /// Built once, when the class is first initialised, from Application.streamingAssetsPath.
    /// </summary>
    public static string outPutPath = Application.streamingAssetsPath + "/AB";

    /// <summary>
    /// Static field initialisers run in text order, so loadPath must stay above the paths below
    /// that are concatenated from it.
    /// </summary>
    public static string loadPath = "Assets/MyController/AssetBundle/";

    public static string shoesPath = loadPath + "Shoes/";

    public static string uiLoadPath = loadPath + "UI/";

    /// <summary>
    /// Windows append a prefab file name, so "Num.prefab" resolves to
    /// "Assets/MyController/AssetBundle/UIPrefab/Num.prefab".
    /// </summary>
    public static string uiPrefabLoadPath = loadPath + "UIPrefab/";

    public static string particlePath = loadPath + "Particle/";

    public static bool isChenMi = false;
    public static bool isRealName = false;
}
