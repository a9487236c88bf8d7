/*
 * Holds the loaded question file and the one registered interface handler, and relays show and
 * hide requests to that handler. The handler registers itself in its Awake, then asks the manager
 * to load a file and return a random question. The manager's ShowQuestion methods reactivate the
 * handler before delegating, since the handler hides itself after setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quizz
{
    public class QuizzManager : MonoBehaviour
    {
        //  ------- PROPRIEDADES --------------------------------------------------
        public static QuizzManager instance
        {
            get
            {
                // Searches the scene on every access and creates a new QuizzManager object when
                // none is found, so the getter does not return null.
                _instance = FindObjectOfType<QuizzManager>();

                if (_instance == null)
                {
                    GameObject go = new GameObject("QuizzManager");
                    _instance = go.AddComponent<QuizzManager>();
                }

                return _instance;
            }
        }
        private static QuizzManager _instance = null;


        //  ------- VARIAVEIS ------------------------------------------------
        protected QuizzInterfaceHandler handler;
        QuizzHandler quizzHandler;
        string dataFolder = "Quizz/XML/";

        //  ------- METODOS --------------------------------------------------
        private void Update()
        {
            
        }

        public void SetQuizzHandler(string xmlFileName)
        {
            // File names are prefixed with dataFolder, so 'Stage_' loads 'Quizz/XML/Stage_'; each
            // call replaces the previous handler.
            quizzHandler = QuizzHandler.Load(dataFolder + xmlFileName);
        }

        public Question GetRandomQuestion()
        {
            // The integer Range excludes its upper bound, so any index from zero to Length - 1 can
            // come out; the file needs at least one question.
            Question question = quizzHandler.questions[UnityEngine.Random.Range(0, quizzHandler.questions.Length)];
            return question;
        }

        public void SetInterfaceHandler(QuizzInterfaceHandler h)
        {
            handler = h;
        }

        public QuizzInterfaceHandler GetHandler()
        {
            return handler;
        }

        public void ShowQuestion()
        {
            // Requires a registered handler; activation comes first because the handler
            // deactivated itself during setup.
            handler.gameObject.SetActive(true);
            handler.ShowQuestion();
        }
        
        public void HideQuestion()
        {
            handler.gameObject.SetActive(false);
        }

        public void ShowQuestion(string newQuestion)
        {
            handler.gameObject.SetActive(true);
            handler.ShowQuestion(newQuestion);
        }

    } 
    
    public class DefaultQuizzInterfaceHandle: QuizzInterfaceHandler
    {
        //  ------- PROPRIEDADES ---------------------------------------------

        //  ------- METODOS --------------------------------------------------

        //  ------- CALLBACKS ------------------------------------------------
        protected new void OnQuestionSet()
        {
            
        }

        protected new void OnSetQuestion()
        {
            
        }

        protected new void OnCorrectAnswer()
        {
	        
        }

        protected new void OnWrongAnswer()
        {
	        
        }

        protected new void OnQuizzFinishing()
        {
	        
        }

        protected new void OnQuizzFinished()
        {
	        
        }
    }
}
