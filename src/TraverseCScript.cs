/*
 * Sets an Animator integer "status" on every physics step from the shared GDataClassScript tick
 * counter. Items on the same clock switch between states 1 and 2 in a phase chosen by the
 * DrawableItemScript's m_timerMode. onShow and onHide play their sounds without restarting one
 * that is already playing.
 */
using UnityEngine;

public class TraverseCScript : MonoBehaviour {
 
	public int m_timerStep = 20;
	public int m_timerStepCount = 5;
	private DrawableItemScript m_itemInfo;
	public AudioSource m_soundWhenShow;
	public AudioSource m_soundWhenHide;
	private int m_timer;
	private int m_mode;
	
	// Use this for initialization
	void Start()
	{
		if( m_itemInfo == null ){
			m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
		}
		
	}
	
	void FixedUpdate()
	{
		if( m_itemInfo == null ){
			m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
		}
		
		// Period length in ticks, e.g. 20*5 = 100. Both fields must be nonzero, or the division
		// below throws.
		m_timer = m_timerStep * m_timerStepCount;
		
		long mainTimer = GDataClassScript.Instance.m_timer;
		// Index of the current period within a four-period cycle, e.g. tick 250 with period 100
		// gives 2.
		int mainTimerMod = (int)(mainTimer / m_timer % 4);
		
		int curMode = 0;
		
		// Mode 0 cycles within every period. Modes 1 and 2 alternate over periods in opposite
		// phase. Modes 3 to 6 raise status 1 in period 0, 1, 2 or 3 and status 2 in the period
		// after it.
		if( m_itemInfo.m_timerMode == 0 )
		{
			curMode = 1;
		}
		if( m_itemInfo.m_timerMode == 1 )
		{
			if( mainTimerMod == 0 || mainTimerMod == 2 )
			{
				curMode = 2;
			}
			if( mainTimerMod == 1 || mainTimerMod == 3 )
			{
				curMode = 3;
			}
		}
		if( m_itemInfo.m_timerMode == 2 )
		{
			if( mainTimerMod == 1 || mainTimerMod == 3 )
			{
				curMode = 2;
			}
			if( mainTimerMod == 0 || mainTimerMod == 2 )
			{
				curMode = 3;
			}
		}
		
		if( m_itemInfo.m_timerMode == 3 )
		{
			if( mainTimerMod == 0 )
			{
				curMode = 2;
			}
			if( mainTimerMod == 1 )
			{
				curMode = 3;
			}
		}
		if( m_itemInfo.m_timerMode == 4 )
		{
			if( mainTimerMod == 1 )
			{
				curMode = 2;
			}
			if( mainTimerMod == 2 )
			{
				curMode = 3;
			}
		}
		if( m_itemInfo.m_timerMode == 5 )
		{
			if( mainTimerMod == 2 )
			{
				curMode = 2;
			}
			if( mainTimerMod == 3 )
			{
				curMode = 3;
			}
		}
		if( m_itemInfo.m_timerMode == 6 )
		{
			if( mainTimerMod == 3 )
			{
				curMode = 2;
			}
			if( mainTimerMod == 0 )
			{
				curMode = 3;
			}
		}
		
		if( curMode > 0 )
		{
			// Tick within the period, from 0 to m_timer-1.
			int step = (int)mainTimer % m_timer;
			if( curMode == 1 )
			{
				// Exact tick matches: with the defaults, status 1 at tick 20 and status 2 at tick
				// 80.
				if( step == m_timerStep )
				{
					gameObject.GetComponent<Animator>().SetInteger("status", 1 );
				}
				if( step == m_timerStep * (m_timerStepCount-1) )
				{
					gameObject.GetComponent<Animator>().SetInteger("status", 2 );
				}
			}
			
			// status 1 is set on ticks 0 to 2 of the period, and status 2 at tick 2*m_timerStep,
			// 40 by default.
			if( curMode == 2 && step < 3 )
			{
				gameObject.GetComponent<Animator>().SetInteger("status", 1 );
			}
			if( curMode == 3 && step == m_timerStep * 2 )
			{
				gameObject.GetComponent<Animator>().SetInteger("status", 2 );
			}
		}else
		{
			// Any other mode, or a period outside the mode's pair, gives status 0 on every step.
			gameObject.GetComponent<Animator>().SetInteger("status", 0 );
		}
	}
	
	public void onShow()
	{
		// Skipped when no source is assigned or it is still playing.
		if( m_soundWhenShow ){
			if( m_soundWhenShow.isPlaying == false ){
				m_soundWhenShow.Play();
			}
		}
	}
	
	public void onHide()
	{
		if( m_soundWhenHide ){
			if( m_soundWhenHide.isPlaying == false ){
				m_soundWhenHide.Play();
			}
		}
	}
	
	public void startRun(){
		if( m_itemInfo == null ){
			m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
		}
		
	}
	
	public void endRun(){
		
	}
  }
