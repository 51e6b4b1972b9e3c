/*
 * Keeps a streak count of pickups on GameManager and shows it as the fill of bonusImage. Cans and
 * coins call AddBonus, which raises the count, redraws the fill and, from the second pickup on,
 * shows the counter and restarts its timer. Update hides the counter once m_activeTime seconds
 * pass with no new pickup, and hiding clears the count. A full fill awards m_bonusValue score and
 * clears the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusCounter : MonoBehaviour {
	public static BonusCounter instance;
	public Image bonusImage;
	int m_maxFill = 10;
	float m_timeElapsed;

	[SerializeField]
	float m_activeTime = 5f;

	[SerializeField]
	int m_bonusValue = 1000;

	[SerializeField]
	AudioClip[] m_audioClips;
	AudioSource m_audioSource;

	[SerializeField]
	ParticleSystem m_particleSystem;

	Animator m_Animator;

	bool m_bonusActivated;

	void Awake() {
		instance = this;
		m_audioSource = GetComponent<AudioSource>();
		m_Animator = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update () {
		if(m_bonusActivated) {
			m_timeElapsed += Time.deltaTime;

			if(m_timeElapsed >= m_activeTime) {
				HideCounter();
			}
		}
	}

	public void InitBonus(int maxFill) {
		m_maxFill = maxFill;
		UpdateBonusCounter(0);
	}

	public void UpdateBonusCounter(int currentFill) {
		// The float cast avoids integer division: with m_maxFill 10 and currentFill 4 the fill is
		// 0.4, not 0.
		bonusImage.fillAmount = (float) currentFill / m_maxFill;

		if(bonusImage.fillAmount >= 1f) {
			GameManager.instance.totalBonusCount = 0;
			bonusImage.fillAmount = 0;
			SceneDirector.instance.AddScore(m_bonusValue);
			m_audioSource.PlayOneShot(m_audioClips[0]);
			m_particleSystem.Play();
		}
	}

	public void AddBonus(int amount = 1) {
		if(!GameManager.instance.isTraining) {
			GameManager.instance.totalBonusCount++;
			UpdateBonusCounter(GameManager.instance.totalBonusCount);

			// A single pickup only fills the image; the counter is shown from the second one in a
			// streak.
			if(GameManager.instance.totalBonusCount >= 2) {
				ActivateCounter();
			}
		}
	}

	public void ActivateCounter() {
		if(!m_bonusActivated) {
			m_bonusActivated = true;
			m_audioSource.PlayOneShot(m_audioClips[2]);
			m_Animator.SetTrigger("bonusIn");

			m_timeElapsed = 0f;
		} else if(m_bonusActivated) {
		 	m_timeElapsed = 0f;
		}
	}

	public void HideCounter() {
		if(m_bonusActivated) {
			m_Animator.SetTrigger("bonusOut");
			m_Animator.ResetTrigger("bonusIn");
			m_audioSource.PlayOneShot(m_audioClips[1]);
			m_bonusActivated = false;
			GameManager.instance.totalBonusCount = 0;
		}
	}
}
