/*
 * Builds and runs one multiple-choice question on screen, working with QuizzManager, which loads
 * the question file and picks a question. On Awake the handler registers with the manager,
 * prepares a question, caches its MenuWindow and hides itself; a show call then rebuilds the
 * question and opens the window. Each answer becomes a prefab instance loaded from Resources, and
 * choosing one styles every answer as right or wrong and starts a coroutine that closes the window
 * and deactivates the object.
 */
using System.Collections;
using Quizz;
using UnityEngine;
using UnityEngine.UI;

namespace Quizz
{
    public class QuizzInterfaceHandler : MonoBehaviour
    {
        //  ------- PROPRIEDADES --------------------------------------------------

        [HideInInspector] public bool waitingForAnswer;
        private bool finishingQuizz;
        
        [Header("Name References")]
        public string quizzFileName = "Stage_";
        public string answerPrefabName = "AnswerBlock";

        [Header("Config References")] 
        public ToggleGroup answerGroup;
        public Transform answerPoolArea;
        public Text questionText;

	    public AppMenu.MenuWindow window;
                
        
        [HideInInspector] public System.Collections.Generic.List<GameObject> questionInstances = new System.Collections.Generic.List<GameObject>();
        [HideInInspector] public System.Collections.Generic.List<AnswerMarker> answers = new System.Collections.Generic.List<AnswerMarker>();

        protected int selected = 0;

        protected Question question;

        protected float closeDelay = 3f;

        //  ------- METODOS --------------------------------------------------	
        // Use this for initialization
        private void Awake()
        {
            QuizzManager.instance.SetInterfaceHandler(this);

            SetQuestion();

	        window = GetComponent<AppMenu.MenuWindow>();
            
            // Starts hidden; QuizzManager.ShowQuestion reactivates the object before asking it to
            // show a question.
            gameObject.SetActive(false);
        }

        public void ShowQuestion()
        {
            SetQuestion();
	        window.OpenWindow();
        }

        public void ShowQuestion(string question)
        {
	        // The new file name is kept, so later parameterless ShowQuestion calls reuse it.
	        quizzFileName = question;
	        SetQuestion();
	        window.OpenWindow();
        }
        
        //  ------- CONTENT METHODS --------------------------------------------
        public void ClearQuizzArea()
        {
            foreach (GameObject quest in questionInstances)
            {
                Destroy(quest);
            }

            // Destroy removes the objects only at the end of the frame, so the list is replaced
            // rather than reused.
            questionInstances = new System.Collections.Generic.List<GameObject>();
        }
        
        protected void SetQuestion()
        {
            ClearQuizzArea();

            answers = new System.Collections.Generic.List<AnswerMarker>();

            // Must run before GetRandomQuestion, which reads the file loaded here.
            QuizzManager.instance.SetQuizzHandler(quizzFileName);

            question = QuizzManager.instance.GetRandomQuestion();

            questionText.text = question.question;

            OnSetQuestion();

            int index = 0;
            foreach (string answerText in question.answers)
            {
                //Instancia e referencia o texto de uma resposta
                GameObject opt = (GameObject) Instantiate(Resources.Load("Quizz/" + answerPrefabName), answerPoolArea);
                questionInstances.Add(opt);
                AnswerMarker inst = opt.GetComponent<AnswerMarker>();
                inst.text.text = answerText;
                inst.toggle.group = answerGroup;
                inst.SetInterfaceHandler(this);
                // The code is the answer's zero-based position in question.answers and is compared
                // with question.correctAnswer; with answers A, B, C and correctAnswer 1, B is the
                // right one.
                inst.answerCode = index;
                answers.Add(inst);
                
                index++;
            }

            OnQuestionSet();
            
            waitingForAnswer = true;
        }

        public void SetSelection(AnswerMarker answer)
        {
            selected = answer.answerCode;
            
            foreach (AnswerMarker item in answers)
            {
                // Styles depend on each answer's correctness, not on the choice made, so all
                // answers are revealed at once.
                if (item.answerCode == question.correctAnswer)
                {
                    item.styleMarker.styleLabel = "AnswerCorrect";
                }
                else
                {
                    item.styleMarker.styleLabel = "AnswerWrong";
                }

                item.styleMarker.ConfigItem();
            }

            if (question.correctAnswer == selected)
            {
                OnCorrectAnswer();
            }
            else
            {
                OnWrongAnswer();
            }
            
            waitingForAnswer = false;
            
            OnQuizzFinishing();

	        StartCoroutine(FinishQuizz());
        }

        //  ------- CALLBACKS --------------------------------------------------
        protected void OnQuestionSet()
        {

        }

        protected void OnSetQuestion()
        {
            
        }

        protected void OnCorrectAnswer()
        {
            
        }

        protected void OnWrongAnswer()
        {
            
        }

        protected void OnQuizzFinishing()
        {
            
        }

        protected void OnQuizzFinished()
        {
            
        }

        //  ------- ROTINAS --------------------------------------------------
        IEnumerator FinishQuizz()
        {
            finishingQuizz = true;
            
            // Closing waits until the end of the frame, and the object then stays active for one
            // more second before being deactivated.
            yield return new WaitForEndOfFrame();
            
            window.CloseWindow();
            
            yield return new WaitForSeconds(1f);
            
            finishingQuizz = false;

            gameObject.SetActive(false);
            
            OnQuizzFinished();
        }
    }
}
