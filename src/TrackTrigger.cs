/*
 * While something stays in this trigger, it is pushed along the trigger's negative right axis at
 * 1.5 times TrackScroller.currentSpeed per second. Layer 8 colliders and layer 12 parts are moved
 * by position, while layer 13 roots are moved through their NavMeshAgent velocity.
 */
using System;

[System.Serializable]
public class TrackTrigger : UnityEngine.MonoBehaviour
{
	
	public TrackTrigger()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnTriggerStay(UnityEngine.Collider col)
	{
		UnityEngine.Transform colTransform = col.transform;
		if (col.gameObject.layer == 8)
		{
			// At a currentSpeed of 4 and a 0.02 s step, the push is 0.12 units per call.
			colTransform.position = colTransform.position + (-transform.right * UnityEngine.Time.deltaTime * TrackScroller.currentSpeed * 1.5f);
		}
		else if (colTransform.root.gameObject.layer == 13)
		{
			UnityEngine.NavMeshAgent agent = colTransform.root.gameObject.GetComponent<UnityEngine.NavMeshAgent>();
			if (agent.isActiveAndEnabled)
			{
				// For an active agent the velocity change is applied between Stop and Resume. An
				// inactive agent only has its velocity adjusted.
				agent.Stop();
				agent.velocity = agent.velocity + (-transform.right * UnityEngine.Time.deltaTime * TrackScroller.currentSpeed * 1.5f);
				agent.Resume();
			}
			else
			{
				agent.velocity = agent.velocity + (-transform.right * UnityEngine.Time.deltaTime * TrackScroller.currentSpeed * 1.5f);
			}
		}
		else if (col.gameObject.layer == 12 && colTransform.root.gameObject.layer != 8)
		{
			colTransform.position = colTransform.position + (-transform.right * UnityEngine.Time.deltaTime * TrackScroller.currentSpeed * 1.5f);
		}
	}

	public virtual void Main()
	{
	}
}
