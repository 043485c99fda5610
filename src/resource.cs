/*
 * Central list of resource path strings: block texture paths relative to Resources, editor prefab
 * paths under Assets, and a prefix and suffix for building full editor asset paths.
 */
using UnityEngine;
public class resource
{
    /// <summary>
    /// The same background path sits at positions 0, 10 and 15, so inserting or removing an entry
    /// shifts every later position.
    /// </summary>
    public static string[] c_path_blockTexture = new string[]
    {
	    "texture/block_bg",
	    "texture/block_obstacle",
	    "texture/block_blue",
	    "texture/block_green",
	    "texture/block_purple",
	    "texture/block_red",
	    "texture/block_yellow",
	    "texture/block_pink",
	    "texture/block_darkBlue",
	    "texture/block_add",
	    "texture/block_bg",
	    "texture/block_ice_1",
	    "texture/block_ice_2",
	    "texture/block_ice_3",
	    "texture/block_ice_4",
	    "texture/block_bg",
	    "texture/block_black",
	    "texture/block_red_2",
	    "texture/block_red_3",
	    "texture/block_white"
    };

    /// <summary>
    /// This prefix, then a texture entry, then c_editorPngSuffix gives a full path such as
    /// Assets/Resources/texture/block_red.png.
    /// </summary>
    public const string c_editorResPrefix = "Assets/Resources/";

    public const string c_editorPngSuffix = ".png";

    public const string c_path_levels = "config/levels";

    public const string c_path_blockPrefebEditor = "Assets/Editor Default Resources/prefeb/Block.prefab";

    public const string c_path_coinPrefebEditor = "Assets/Editor Default Resources/prefeb/Coin.prefab";

    public const string c_paht_holePrefecEditor = "Assets/Editor Default Resources/prefeb/Hole.prefab";

    public const string c_path_sourceblocksign = "Assets/Editor Default Resources/prefeb/SourceBlockSign.prefab";

    public const string c_path_selectedsingobj = "Assets/Editor Default Resources/prefeb/SelectedSign.prefab";

    public const string c_path_areaSignObj = "Assets/Editor Default Resources/prefeb/AreaSign.prefab";
}
