using UnityEngine;
using UnityEngine.UI;

namespace Quizz
{
    /// <summary>
    /// One answer block: turning its toggle on while the handler waits for an answer chooses it.
    /// </summary>
    public class AnswerMarker : MonoBehaviour
    {
        public Text text;
        public Toggle toggle;
        public Style.StyleMarker styleMarker;
        public int answerCode;

        private QuizzInterfaceHandler handler;

        private void Awake()
        {
            toggle.onValueChanged.AddListener(OnToggleChanged);
        }

        public void SetInterfaceHandler(QuizzInterfaceHandler h)
        {
            handler = h;
        }

        private void OnToggleChanged(bool isOn)
        {
            if (isOn && handler != null && handler.waitingForAnswer)
            {
                handler.SetSelection(this);
            }
        }
    }
}
