/*
 * Runs a timed multiple-choice question. Awake subscribes to MultipleChoiceController's static
 * countdown events and OnDestroy unsubscribes. updateQuestion shows the question text, builds one
 * answer button per choice and starts the countdown coroutine. A tap on an answer or the end of
 * the countdown then sends the game either to continueGame or to toMissionReport.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestionContinueController : MonoBehaviour {
	public GameController gameController ; 
	public GameObject go_btn;
	public UILabel uiLabel_question ; 
	public UILabel uiLabel_CountDown;

	public MultipleChoiceController.MultipleChoiceQA currentQA ; 
	public UIGrid uiGrid_Ans;

	private List<GameObject> list_btn = new List<GameObject> ();

	/// <summary>
	/// The events are static, so the unsubscription in OnDestroy stops them from calling this
	/// object after it is destroyed.
	/// </summary>
	void Awake(){
		addListener ();
	}

	void addListener(){
		MultipleChoiceController.OnCountDownUpdated += onCountDownUpdated;
		MultipleChoiceController.OnCountDownCompleted += onCountDownCompleted;
	}

	void removeListener(){
		MultipleChoiceController.OnCountDownUpdated -= onCountDownUpdated;
		MultipleChoiceController.OnCountDownCompleted -= onCountDownCompleted;
	}

	void OnDestroy(){
		removeListener ();
	}

	void onCountDownUpdated(int i){
		updateCountDownLabel (i);
	}

	/// <summary>
	/// Running out of time is handled the same way as a wrong answer.
	/// </summary>
	void onCountDownCompleted(string s){
		gameController.toMissionReport ();
	}

	void updateCountDownLabel(int i){
		uiLabel_CountDown.text = i.ToString ();
	}


	public void updateQuestion(MultipleChoiceController.MultipleChoiceQA mcqa){
		currentQA = mcqa;
			uiLabel_question.text = mcqa.question;
		createBtn ();
		StartCoroutine( MultipleChoiceController.GetInstance().startCountDown (currentQA.ID));
	}

	/// <summary>
	/// A correct answer continues the game and a wrong one opens the mission report. The countdown
	/// is stopped after either outcome.
	/// </summary>
	public void clickedAns(string ansID){
		if (MultipleChoiceController.GetInstance ().isAnswerCorrect (currentQA.ID, ansID)) {
			gameController.continueGame ();
		} else {
			gameController.toMissionReport ();
		}
		MultipleChoiceController.GetInstance ().stopCountDown ();
	}

	void createBtn(){
		list_btn = new List<GameObject> ();
		// i holds the choice count and j is the index, so there is one button per choice, in list
		// order.
		for (int i=currentQA.choices.Count,j=0; j<i ; j++)
		{
			GameObject gameObject = (GameObject)Instantiate(go_btn); 
		 	// The button is parented under the grid and its local position and scale are reset, so
		 	// that Reposition below can lay it out.
		 	gameObject.transform.parent = uiGrid_Ans.transform ; 
			gameObject.transform.localPosition = Vector3.zero ; 
			gameObject.transform.localScale = Vector3.one;

			QuestionBtn questionBtn = gameObject.GetComponent<QuestionBtn>();
			questionBtn.updateAnsLabel( currentQA.choices[j] );

			list_btn.Add(gameObject);
		}
		uiGrid_Ans.Reposition ();

	}

	public void closeQuestionPage(){
		resetBtn ();
	}

	/// <summary>
	/// This destroys the buttons but leaves the list as it is. The next createBtn replaces the
	/// list.
	/// </summary>
	void resetBtn(){
		if (list_btn.Count == 0)
						return; 
		for(int i=list_btn.Count-1 ; i>=0 ; i--)
		{
			Destroy(list_btn[i]);
		}
	}
}
