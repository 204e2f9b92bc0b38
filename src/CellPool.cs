/*
 * Keeps reusable character buttons and answer boxes, one pool of each per block type set in the
 * inspector. Fetch calls find the group for the type and pop the most recently returned object, or
 * instantiate the group's prefab when that list is empty. Back calls push the object onto the list
 * and reparent it under the group's container. Fetch and return must use the same block type to
 * reach the same pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CellPool : MonoBehaviour {
    [SerializeField]
    ParamGroup[] m_ParamGroups = new ParamGroup[0];

    // 获取数据模块
    ParamGroup GetParamGroup( CharBlockType blockType ) {
        for ( int i = 0; i < m_ParamGroups.Length; i++ ) {
            if ( m_ParamGroups[i].charBlockType == blockType ) {
                return m_ParamGroups[i];
            }
        }
        return null;
    }

    // 生成按钮
    CharButton GenerateCharButton( CharBlockType blockType ) {
        var paramGroup = GetParamGroup( blockType );
        // The copy gets no parent here; scale and position are reset so the caller can place it.
        var go = GameObject.Instantiate( paramGroup.charButtonPrefab );
        go.name = "CharButton";
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go.GetComponent<CharButton>();
    }

    // 生成回答框
    AnswerBox GenerateAnswerBox( CharBlockType blockType ) {
        var paramGroup = GetParamGroup( blockType );
        var go = GameObject.Instantiate( paramGroup.answerBoxPrefab );
        go.name = "AnswerBox";
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go.GetComponent<AnswerBox>();

    }

    // 字符替换块
    public CharButton FetchCharButton( CharBlockType blockType = CharBlockType.Square ) {
        var paramGroup = GetParamGroup( blockType );
        var tempList = paramGroup.charButtonList;
        CharButton result = null;
        // Takes from the end so removal shifts nothing: with [A, B] pooled, B is returned and [A]
        // remains.
        if ( tempList.Count > 0 ) {
            result = tempList[ tempList.Count - 1 ];
            tempList.RemoveAt( tempList.Count - 1 );
        } else {
            result = GenerateCharButton( blockType );
        }
        return result;
    }
    public void BackCharButton( CharButton btn, CharBlockType blockType = CharBlockType.Square ) {
        var paramGroup = GetParamGroup( blockType );
        // The object is not deactivated, only moved under the container.
        paramGroup.charButtonList.Add( btn );
        btn.transform.SetParent( paramGroup.charButtonContainer.transform );
    }

    // 回答框
    public AnswerBox FetchAnswerBox( CharBlockType blockType = CharBlockType.Square ) {
        var paramGroup = GetParamGroup( blockType );
        var tempList = paramGroup.answerBoxList;
        AnswerBox result = null;
        if ( tempList.Count > 0 ) {
            result = tempList[ tempList.Count - 1 ];
            tempList.RemoveAt( tempList.Count - 1 );
        } else {
            result = GenerateAnswerBox( blockType );
        }
        return result;
    }
    public void BackAnswerBox( AnswerBox box, CharBlockType blockType = CharBlockType.Square ) {
        var paramGroup = GetParamGroup( blockType );
        paramGroup.answerBoxList.Add( box );
        box.transform.SetParent( paramGroup.answerBoxContainer.transform );
    }


    // 单组参数
    [Serializable]
    public class ParamGroup {
        public CharBlockType charBlockType;
        public GameObject charButtonContainer;
        public GameObject charButtonPrefab;
        public GameObject answerBoxContainer;
        public GameObject answerBoxPrefab;
        /// <summary>
        /// Not saved by Unity, so each run starts with empty pools that fill only through Back
        /// calls.
        /// </summary>
        [NonSerialized]
        public List<CharButton> charButtonList = new List<CharButton>();
        [NonSerialized]
        public List<AnswerBox> answerBoxList = new List<AnswerBox>();
    }
}
