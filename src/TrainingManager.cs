using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainingManager : MonoBehaviour {
  public static TrainingManager instance;
  public int trainingStep;  //номер шага обучения
  public int lastStep;  //последний обучающий шаг
  public int nextStep;  //следующий обучающий шаг
  public GameObject pauseButton;  //кнопка паузы
  public GameObject highlightMask;  //маска-выделение кнопки
  public GameObject[] infoPlates;  //обучающие плашки
  public bool delayStarted;  //началась ли задержка
  public bool lastInfoHided;  //скрыта ли последняя обучающая подсказка
  public bool needTap;  //подсказка обязательная?
  public string state;  //состояние текущей подсказки

  private int maxSteps;

  private void Awake() {  //при пробуждении
    instance = this;  //экземпляр класса
  }

  private void Start() {  //при старте
    highlightMask.SetActive(false);  //отключить маску-выделение кнопки
    maxSteps = infoPlates.Length;

    for (int a = 0; a < maxSteps; a++) { infoPlates[a].SetActive(false); }  //скрыть все обучающие плашки
    state = string.Empty;  //никаких состояний
  }

  private void Update() {  //каждый кадр

  }

  public void ProceedInfo() {  //подтверждение чтения обучающей информации
    HideInfo(true);
    // Undoes the pause set for steps 2 to 4; WaitForSeconds uses scaled time, so no delay elapses
    // while timeScale is 0.
    Time.timeScale = 1;  //возобновить игровой процесс
  }

  public void ActivateInfo(int step) {  //активировать новую информацию для обучения
    trainingStep = step;  //присвоить новый обучающий шаг
    lastStep = trainingStep;
    nextStep = trainingStep + 1;  //подсчитать следующий обучающий шаг
    lastInfoHided = false;
    
    // Steps are 1-based, so step 3 shows infoPlates[2]; a step of 0 or past the array length
    // throws.
    infoPlates[trainingStep - 1].SetActive(true);  //активировать обучающую плашку
    pauseButton.SetActive(false);  //скрыть кнопку паузы

    if (trainingStep == 1) {  //первый шаг - подсказка о нажатии на кнопку паузы
      highlightMask.SetActive(true);  //выделить кнопку паузы
      state = string.Empty;  //сбросить состояние подсказки
    }

    if (trainingStep == 2 || trainingStep == 3 || trainingStep == 4) {
      //приостановить игровой процесс для подсказки
      Time.timeScale = 0.0f;
      needTap = true;  //подсказка обязательная
      state = "info";  //подсказка-сообщение
    }
  }

  //скрыть подсказку
  public void HideInfo(bool justHide) {
    // Relies on trainingStep still naming the shown plate, so this must run before the delay
    // advances the step.
    infoPlates[trainingStep - 1].SetActive(false);  //удалить обучающую плашку
    pauseButton.SetActive(true);  //показать кнопку паузы
    state = string.Empty;  //сбросить состояние подсказки

    if (!justHide) {
      delayStarted = false;  //не начиналась задержка, т.к. ещё не прошёл интервал
      lastInfoHided = true;  //последняя информация была скрыта

      if (trainingStep == 1) { highlightMask.SetActive(false); }  //выделение кнопки паузы не нужно
    }
  }

  //задержка для следующей обучающей подсказки
  public IEnumerator DelayForNewInfo(float secs) {
    // Proceeds only when the shown hint was hidden with justHide false, since only that path sets
    // lastInfoHided; after ProceedInfo alone, nothing happens.
    if ((trainingStep + 1 == nextStep) && lastInfoHided) {
      delayStarted = true;  //задержка началась
      yield return new WaitForSeconds(secs);  //остановка метода на N секунд

      trainingStep++;

      // Once the step passes the last plate, training ends rather than indexing past the array.
      if (trainingStep <= maxSteps) { ActivateInfo(trainingStep); }
      else if (trainingStep > maxSteps) { GameManager.instance.isTraining = false; }
    }
  }
}
