/*
 * Holds a cycling selector: a list of display strings, optionally paired with a parallel object
 * list, stepped through with wrap-around. The chosen string is written into a text field.
 * OnChangeField takes a step direction, does nothing when no strings are set, and passes the new
 * index to SetChoice, which wraps it into range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Whinarn.LocalizationEditor;

namespace wcbm
{
	[Serializable]
    public class ChoiceField
    {
        [SerializeField] private CustomButton _choiceBox;
        [SerializeField] private TMP_Text _choiceText;
        [SerializeField] private CustomButton _choiceButtonLeft;
        [SerializeField] private CustomButton _choiceButtonRight;

        private List<System.Object> _choiceObjs;
        private List<string>    _choiceStrs;
        private int _index;

        public CustomButton ChoiceBox => _choiceBox;
        public CustomButton ChoiceButtonLeft => _choiceButtonLeft;
        public CustomButton ChoiceButtonRight => _choiceButtonRight;
        public int ChosenIndex => _index;
        /// <summary>
        /// Reads _choiceObjs, which only the two-list overload of SetChoiceList assigns.
        /// </summary>
        public System.Object ChosenObj => _choiceObjs[_index];
        public string   ChosenStr => _choiceStrs[_index];

        public void SetChoiceList(List<System.Object> objList, List<string> strList) {
            _choiceObjs = objList;
            _choiceStrs = strList;
        }

        public void SetChoiceList(List<string> list) {
            _choiceStrs = list;
        }

        public void SetChoice(int index) {
            _index = GetIndexBounds(index);
            _choiceText.text = _choiceStrs[_index];
        }

        public void OnChangeField(int dir) {
            if (_choiceStrs == null || _choiceStrs.Count == 0) {
                return;
            }

            SetChoice( _index + dir );
        }
        
        private int GetIndexBounds(int index) {
            // Out-of-range indexes wrap to the opposite end. With 3 strings, -1 (or any negative)
            // becomes 2, and 3 (or anything larger) becomes 0.
            return index < 0 ? _choiceStrs.Count - 1 : index < _choiceStrs.Count ? index : 0;
        }

    }
}
