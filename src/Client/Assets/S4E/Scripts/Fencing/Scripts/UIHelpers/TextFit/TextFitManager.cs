/*
 * Keeps groups of UI Text at one common font size: the largest size that lets every member fit.
 * Groups come from the serialized name list in Awake. Texts join, leave or request refits through
 * the public methods, and each of those only sets a Changed flag. LateUpdate starts an UpdateGroup
 * coroutine for changed groups. At end of frame it measures each text's best-fit size, takes the
 * minimum and fixes that size on all members with best fit turned off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class TextFitManager : MonoBehaviour
    {
        private class Group
        {
            /// <summary>
            /// Texts currently sharing one size; Changed marks that the size must be recomputed.
            /// </summary>
            public readonly List<Text> Texts;
            public bool Changed;
            public bool Updating;

            public Group()
            {
                Texts = new List<Text>();
            }
        }

        [SerializeField] private List<string> _textGroupName;
        
        
        private TextGenerator _textGenerator;
        private Dictionary<string, Group> _groups;
        
        public List<string> TextGroupName { get { return _textGroupName; } }

        private void Awake()
        {
            _textGenerator = new TextGenerator();
            _groups = new Dictionary<string, Group>();
            // Dictionary.Add throws ArgumentException if the serialized list holds the same group
            // name twice.
            foreach (string groupKey in TextGroupName)
            {
                _groups.Add(groupKey, new Group());
            }
        }

        public void AddTextToGroup(string groupName, Text text)
        {
            Group group = _groups[groupName];
            group.Texts.Add(text);
            group.Changed = true;
        }

        public void RemoveTextToGroup(string groupName, Text text)
        {
            Group group = _groups[groupName];
            group.Texts.Remove(text);
            group.Changed = true;
        }

        /// <summary>
        /// Runs a best-fit layout of the text in its current rect and returns the size it picked,
        /// in unscaled units. For example, 48 at scaleFactor 2 gives 24. Best fit is forced on in
        /// the settings, so this still measures after UpdateGroup has turned it off on the Text
        /// itself.
        /// </summary>
        public int GetCurrentDynamicFontSize(Text text)
        {
            TextGenerationSettings settings = text.GetGenerationSettings((text.rectTransform.rect).size);
            settings.resizeTextForBestFit = true;
            _textGenerator.Populate (text.text, settings);
            return (int)((float)_textGenerator.fontSizeUsedForBestFit / settings.scaleFactor);
        }

        private void LateUpdate()
        {
            foreach (Group group in _groups.Values)
            {
                if (group.Changed && !group.Updating)
                {
                    // An empty group has nothing to size, so the flag is just cleared.
                    if (group.Texts.Count <= 0)
                    {
                        group.Changed = false;
                        continue;
                    }
                    StartCoroutine(UpdateGroup(group));
                }
            }
        }

        IEnumerator UpdateGroup(Group group)
        {
            // Waiting for end of frame lets layout settle rect sizes before measuring.
            yield return new WaitForEndOfFrame();
            // The count is checked again because texts can be removed between LateUpdate and end
            // of frame.
            if (group.Texts.Count > 0)
            {
                // The smallest best-fit size wins, so every text fits. For example, sizes 30, 24
                // and 28 set all three to 24.
                int size = group.Texts.Min(GetCurrentDynamicFontSize);
                group.Texts.ForEach(text =>
                {
                    text.resizeTextForBestFit = false;
                    text.fontSize = size;
                });
            }

            group.Changed = false;
            group.Updating = false;
        }

        public void StartUpdateGroup(string groupName)
        {
            _groups[groupName].Changed = true;
        }
    }
}
