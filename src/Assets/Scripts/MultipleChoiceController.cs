using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// Continue by question: when the game asks whether to continue, a question of the bank (MultipleChoiceQA.txt)
// goes to the QuestionContinueController, which counts down (startCountDown) and checks the answer
// (isAnswerCorrect).
//
// The bank is plain text, one block per question:
//   [ID]
//   question = the question
//   CHOICE_ID = a choice          (one line per choice, in order)
//   answer = the right CHOICE_ID
// Lines starting with # are comments. Question and choice texts go through Localization.
public class MultipleChoiceController : MonoBehaviour {
	
	[System.Serializable]
	public class Choice
	{
		public string ID;
		public string text;
	}
	
	[System.Serializable]
	public class MultipleChoiceQA
	{
		public string ID;
		public string question;
		public List<Choice> choices = new List<Choice>();
		public string answer;
	}
	
	static public event System.Action<int> OnCountDownUpdated;
	static public event System.Action<string> OnCountDownCompleted;
	
	private static MultipleChoiceController _Instance;
	
	public QuestionContinueController questionContinueController;
	public int countDownSeconds = 10;
	
	private List<MultipleChoiceQA> _questions = new List<MultipleChoiceQA>();
	private int _lastQuestionIndex = -1;
	private int _countDownId;
	
	static public MultipleChoiceController GetInstance()
	{
		return _Instance;
	}
	
	void Awake()
	{
		_Instance = this;
		load();
		GameController.OnGameStateChanged += onGameStateChanged;
	}
	
	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
		if (_Instance == this) _Instance = null;
	}
	
	// The bank built into the game.
	void load()
	{
		using (Stream stream = typeof(MultipleChoiceController).Assembly.GetManifestResourceStream("MultipleChoiceQA.txt"))
		using (StreamReader reader = new StreamReader(stream))
		{
			_questions = parse(reader.ReadToEnd());
		}
	}
	
	static List<MultipleChoiceQA> parse(string text)
	{
		List<MultipleChoiceQA> questions = new List<MultipleChoiceQA>();
		MultipleChoiceQA qa = null;
		
		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				qa = new MultipleChoiceQA();
				qa.ID = line.Substring(1, line.Length - 2).Trim();
				questions.Add(qa);
				continue;
			}
			
			int eq = line.IndexOf('=');
			if (qa == null || eq <= 0)
				continue;
			
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim();
			
			if (key == "question")
			{
				qa.question = val;
			}
			else if (key == "answer")
			{
				qa.answer = val;
			}
			else
			{
				Choice c = new Choice();
				c.ID = key;
				c.text = val;
				qa.choices.Add(c);
			}
		}
		return questions;
	}
	
	void onGameStateChanged(GameController.gameState lastState, GameController.gameState thisState)
	{
		if (thisState == GameController.gameState.askForContinue)
		{
			StartCoroutine(askQuestion());
		}
		else if (lastState == GameController.gameState.askForContinue)
		{
			stopCountDown();
			questionContinueController.closeQuestionPage();
		}
	}
	
	// Hands a question over once the continue screen is up (the view turns on with this state change).
	IEnumerator askQuestion()
	{
		yield return null;
		
		if (GameController.GetCurrentGameState() != GameController.gameState.askForContinue)
			yield break;
		
		questionContinueController.updateQuestion(pickQuestion());
	}
	
	// A random question, not the last one asked, in the current language.
	MultipleChoiceQA pickQuestion()
	{
		int i = UnityEngine.Random.Range(0, _questions.Count);
		if (_questions.Count > 1 && i == _lastQuestionIndex)
			i = (i + 1) % _questions.Count;
		_lastQuestionIndex = i;
		
		MultipleChoiceQA source = _questions[i];
		MultipleChoiceQA qa = new MultipleChoiceQA();
		qa.ID = source.ID;
		qa.question = Localization.instance.Get(source.question);
		foreach (Choice c in source.choices)
		{
			Choice lc = new Choice();
			lc.ID = c.ID;
			lc.text = Localization.instance.Get(c.text);
			qa.choices.Add(lc);
		}
		return qa;
	}
	
	// Counts whole seconds down from countDownSeconds: OnCountDownUpdated each second, OnCountDownCompleted at zero.
	public IEnumerator startCountDown(string qaID)
	{
		int id = ++_countDownId;
		int seconds = countDownSeconds;
		
		if (OnCountDownUpdated != null) OnCountDownUpdated(seconds);
		
		while (seconds > 0)
		{
			yield return new WaitForSeconds(1);
			if (id != _countDownId)
				yield break;
			
			seconds--;
			if (OnCountDownUpdated != null) OnCountDownUpdated(seconds);
		}
		
		_countDownId++;
		if (OnCountDownCompleted != null) OnCountDownCompleted(qaID);
	}
	
	public void stopCountDown()
	{
		_countDownId++;
	}
	
	public bool isAnswerCorrect(string qaID, string ansID)
	{
		foreach (MultipleChoiceQA qa in _questions)
		{
			if (qa.ID == qaID)
				return qa.answer == ansID;
		}
		return false;
	}
}
