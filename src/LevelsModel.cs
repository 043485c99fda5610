using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

#if UNITY_EDITOR
    using UnityEditor;
#endif

[Serializable]
public class BlockModel
{
    public int x;
    public int y;
    public int type;
    public int areaType;  // run-time varibel

    protected GameObject obj; // run-time variable
    protected GameObject coinObj;
    protected GameObject holeObj;
    protected GameObject sourceSignObj;
    protected GameObject selectedSignObj;
    protected GameObject areaSignObj;
    protected GameObject objClone;

    public BlockModel(int xx, int yy, int t)
    {
        x = xx;
        y = yy;
        type = t;
    }

    public BlockModel(int xx, int yy, int t, int aType)
    {
        x = xx;
        y = yy;
        type = t;
        areaType = aType;
    }

    public Vector2 IndexP
    {
        get
        {
            return new Vector2(x, y);
        }
    }

    public void CreateBlockEditor()
    {
       
        if (obj == null)
        {
        }
    }

    public void DestroyBlockEditor()
    {


        GameObject.DestroyImmediate(obj);
        obj = null;
    }

    public void SetType(int t)
    {
        type = t;


    }

    public void ShowCoin()
    {


        if (type != (int)BlockType.Coin)
        {
            if (coinObj != null)
            {
                GameObject.DestroyImmediate(coinObj);
            }
        }
    }

    public void ShowHole()
    {

        if (type != (int)BlockType.Edge)
        {
            if (holeObj != null)
            {
                GameObject.DestroyImmediate(holeObj);
            }
        }
    }

    public void SetHintType(int t)
    {
    }

    public void ShowSign(bool isShow)
    {


        if (!isShow)
        {
            if (sourceSignObj != null)
            {
                GameObject.DestroyImmediate(sourceSignObj);
            }
        }
    }

    public void ShowSelectedSign(bool isShow)
    {

        if (!isShow)
        {
            if (selectedSignObj != null)
            {
                GameObject.DestroyImmediate(selectedSignObj);
            }
        }
    }

    public void SetArea(int at)
    {
        areaType = at;


        if (areaType == (int)AreaType.NON_AREA)
        {
            if (areaSignObj != null)
            {
                GameObject.DestroyImmediate(areaSignObj);
            }
        }

    }

}

[Serializable]
public class LevelModel
{
    public int width;
    public int height;
    public List<BlockModel> blocks;
    public List<BlockModel> result;

    public LevelModel(int w, int h)
    {
        width = w;
        height = h;
        blocks = new List<BlockModel>();
        result = new List<BlockModel>();
    }

    // 更具xy生成相应的block
    protected void CreateBlankBlock()
    {
        if (width * height != blocks.Count)
        {
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    bool hasBlock = false;
                    foreach (var block in blocks)
                    {
                        if (block.x == i && block.y == j)
                        {
                            hasBlock = true;
                        }
                    }
                    if (!hasBlock)
                    {
                        blocks.Add(new BlockModel(i, j, 0));
                    }
                }
            }
        }

        foreach (BlockModel b in blocks)
        {
            b.CreateBlockEditor();
        }
    }

    public void AddCoin(int x, int y)
    {

        int ti = blocks.FindIndex(b =>
        {
            return b.x == x && b.y == y;
        });

        if (ti >= 0)
        {
            if (blocks[ti].type == (int)BlockType.Empty)
            {
                blocks[ti].SetType((int)BlockType.Coin);
            }
            else if (blocks[ti].type == (int)BlockType.Coin)
            {
                blocks[ti].SetType((int)BlockType.Empty);
            }

        }
    }

    public void SetAllCoin(BlockType sourceType, BlockType resultType)
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i].type == (int)sourceType)
            {
                blocks[i].SetType((int)resultType);
            }
        }
    }

    public void SetHintType(int x, int y, int type)
    {
        int ti = blocks.FindIndex(b =>
        {
            return b.x == x && b.y == y;
        });

        if (ti >= 0)
        {
            if (blocks[ti].type == (int)BlockType.Empty)
            {
                blocks[ti].SetHintType(type);
                int tResult = result.FindIndex(b =>
                {
                    return b.x == x && b.y == y;
                });

                if (tResult >= 0)
                {
                    if (type == (int)BlockType.Empty)
                    {
                        result.RemoveAt(tResult);
                    }
                    else
                    {
                        result[tResult].type = type;
                    }

                }
                else
                {
                    if (type != (int)BlockType.Empty)
                    {
                        result.Add(new BlockModel(x, y, type));
                    }

                }
            }
        }

         
        for (int i = 0; i < blocks.Count; i++)
        {
                BlockType t = (BlockType)blocks[i].type;
                int tResult = result.FindIndex(b =>
                {
                    return b.x == blocks[i].x && b.y == blocks[i].y;
                });
                if (t == BlockType.BlockBlue || t == BlockType.BlockGreen
                || t == BlockType.BlockPurple || t == BlockType.BlockRed
                || t == BlockType.BlockYellow
                || t == BlockType.BlockPink
                || t == BlockType.BlockDarkBlue || t == BlockType.BlockBlack
                || t == BlockType.BlockRed_2 || t == BlockType.BlockRed_3
                || t == BlockType.BlockWhite)
                    if (tResult >= 0)
                    {
                            result[tResult].type = blocks[i].type;

                    }
                    else
                    {
                            result.Add(new BlockModel(blocks[i].x, blocks[i].y, blocks[i].type));

                    }
                
        }
  
    }

    public void SetAnswer(bool isShow)
    {
        if (this.result == null) return;
        for (int j = 0; j < result.Count; j++)
        {
            var rx = result[j].x;
            var ry = result[j].y;

            var ti = blocks.FindIndex(b =>
            {
                return b.x == rx && b.y == ry;
            });

            if (ti >= 0)
            {
                var curblocktpe = blocks[ti].type;
                if (curblocktpe == (int)BlockType.Empty)
                {
                    blocks[ti].SetHintType(isShow ? result[j] .type: (int)BlockType.Empty);
                }
                if (curblocktpe == (int)BlockType.Stone ||
                    curblocktpe == (int)BlockType.Source ||
                    curblocktpe == (int)BlockType.Edge ||
                    curblocktpe == (int)BlockType.EdgeDestroy ||
                    curblocktpe == (int)BlockType.CoinGet ||
                    curblocktpe == (int)BlockType.BlockClear ||
                    curblocktpe == (int)BlockType.Bridge

            )
                {
                    result.RemoveAt(j);
                    j--;
                }
            }
            else
            {
                result.RemoveAt(j);
                j--;
            }
        }
    }

    public bool HaveAnswer()
    {
        if (this.result == null) return false;
        bool isHaveAnswer = result.Count != 0;
        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i].type == (int)BlockType.Empty)
            {
                if (result.FindIndex(b =>
                {
                    return b.x == blocks[i].x && b.y == blocks[i].y;
                }) < 0)
                {
                    isHaveAnswer = false;
                    break;
                }
            }
        }
        return isHaveAnswer;
    }

    public void CleanBlankBlock()
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i].type == (int)BlockType.Blank)
            {
                blocks.RemoveAt(i);
                i--;
            }
        }
    }

    public void ShowLevelEditor()
    {
        CreateBlankBlock();
    }

    public string GetSizeString()
    {
        return width.ToString() + " x " + height.ToString();
    }

    public void ChangeSize(int w, int h)
    {
        if (width > w || height > h)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].x >= w || blocks[i].y >= h)
                {
                    blocks[i].DestroyBlockEditor();
                    blocks.RemoveAt(i);
                    i--;

                }
            }
        }
        width = w;
        height = h;

        CreateBlankBlock();
    }

}

[Serializable]
public class LevelsModel
{
    public const string path = "config/levels";
	
    public int start;
    public List<LevelModel> levels;

    public LevelsModel()
    {
        levels = new List<LevelModel>();
    }

    public static LevelsModel Load()
    {
        var textAssets = Resources.Load<TextAsset>(path);
        var strList = textAssets.text;
        LevelsModel list = JsonUtility.FromJson<LevelsModel>(strList);
        return list;
    }

    public void FilterLevelBlock()
    {
        foreach (LevelModel level in levels)
        {
            level.CleanBlankBlock();
        }
    }

    public int GetLevelCount()
    {
        if (levels == null)
            return 0;
        return levels.Count;
    }


    public LevelModel GetLevelConfig(int index)
    {

        index = index >= levels.Count ? levels.Count - 1 : index;
        return levels[index];
    }

    public LevelModel GetCurrentLevelConfig(int index)
    {
        return GetLevelConfig(index);
    }
}
