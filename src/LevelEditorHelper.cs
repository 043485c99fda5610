/*
 * Edit-mode helper that forwards editor actions to an attached block model, or removes its own
 * object when none is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelEditorHelper : MonoBehaviour
{
    public BlockModel m_blockModel;

    public void DestroyEditor()
    {
        if(m_blockModel != null)
        {
            m_blockModel.DestroyBlockEditor();
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    public void SetBlockType(int type)
    {
        m_blockModel.SetType(type);
    }
}
