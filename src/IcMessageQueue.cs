/*
 * Shows short messages as a stack of nodes that fade out, feeding them in one at a time from a
 * queue of text. Update ages every shown node, fades it after delayTime, and returns it to a pool
 * once delayTime plus alphaTime has passed. While text is waiting, it shifts the shown nodes up by
 * the oldest node's height plus padding. Once that shift's coroutine finishes, it takes a pooled
 * or new node for the next text. The shiftUp and lastShiftUp flags order these steps across
 * frames, and capacity bounds how many nodes are shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//消息队列显示系统，包含：
//队列化显示（FiFO）、逐条移位消失、逐条清除（放入Node缓存）
//Node节点高度自动按具体提示消息长度适配


//包含队列化显示消息功能的管理
//本单元没有继承IcMessageBox单元，只使用了IcRichText来实现队列化显示消息以及逐步消失
public class IcMessageQueue : MonoBehaviour
{
	public GameObject nodeTemplate;

	/// <summary>
	/// When the shown count reaches this, the oldest node is recycled before the next shift.
	/// </summary>
	public uint capacity = 5;

	public float delayTime = 2f;
	
	public float alphaTime = 0.5f;

	public float padding = 5f;
	
	public float fontSize = 30f;
	
	#region member & life circle
	
	private bool shiftUp = false;

	private bool lastShiftUp = false;

	//这两维护队列是先进先出（FiFO）的
	//IcRichText的赋值
	private Queue<string> mMessageQueue = new Queue<string>();//没显示出来的消息队列
	//IcMessageQUeueNode节点的管理
	private Queue<IcMessageQueueNode> mNodeBase = new Queue<IcMessageQueueNode>();//所有缓存的IcMessageQueueNode，用来保存IcMessageQueueNode初始化过的信息
	//IcRichText.size计算值
	private LinkedList<IcMessageQueueNode> mMessageQueueNode = new LinkedList<IcMessageQueueNode>();//已经显示出来的消息队列

	void Start()
	{
		if (nodeTemplate == null)
		{
			IcLog.LogError("message queue node template not found.");
		}
	}
	
	/// <summary>
	/// Pooled nodes keep their earlier Initialize and only need to be shown and made opaque; a new
	/// one may be null if the template lacks the node component.
	/// </summary>
	IcMessageQueueNode GenerateNode()
	{
		IcMessageQueueNode node = null;

		if (mNodeBase.Count > 0)
		{
			node = mNodeBase.Dequeue();
			node.visible = true;
			node.alpha = 1.0f;
		}
		else//缓存中没有node，新建一个
		{
			GameObject go =  CUtil.AddChild(gameObject, nodeTemplate); 

			if (go != null)
			{
				node = go.GetComponent<IcMessageQueueNode>();
				
				if (node != null)
				{
					node.Initialize(fontSize);
				}
			}
		}

		return node;
	}

	void CollectNode(IcMessageQueueNode node)
	{
		if (node != null)
		{
			// Stopping coroutines halts any Move in progress before the position is reset to zero,
			// where new nodes appear.
			node.StopAllCoroutines();
			node.lifeTime = 0;
			node.cachedTrans.localPosition = Vector3.zero;
			node.visible = false;
			mMessageQueueNode.Remove(node);
			mNodeBase.Enqueue(node);
		}
	}

	void Update()
	{
		float limitTime = this.delayTime + this.alphaTime;

		for (LinkedListNode<IcMessageQueueNode> lln = mMessageQueueNode.First; lln != null; lln = lln.Next)	
		{
			IcMessageQueueNode i = lln.Value;
			i.lifeTime += Time.deltaTime;

			if (i.lifeTime >= limitTime)
			{
				CollectNode(i);
			}
			else
			{
				// Mathf.Lerp clamps its ratio, so alpha stays 1 for the first delayTime seconds;
				// with 2 and 0.5, a lifetime of 2.25 gives ratio 0.5 and alpha 0.5.
				float ratio = (i.lifeTime - this.delayTime) / this.alphaTime;
				float alpha = Mathf.Lerp(1.0f, 0.0f, ratio);
				i.alpha = alpha;
			}
		}

		if (!shiftUp)
		{
			if (mMessageQueue.Count > 0)
			{
				if (mMessageQueueNode.Count > 0)
				{
					IcMessageQueueNode firstNode = mMessageQueueNode.First.Value;
					
					if (mMessageQueueNode.Count == capacity)
					{
						CollectNode(firstNode);
					}
					
					// The first pass with text waiting starts the shift; the node is added on a
					// later frame, after the coroutine sets lastShiftUp.
					if (!lastShiftUp)
					{
						ShiftUp(firstNode.richtext.size.y + padding, 0.1f);
					}
				}

				// With nothing shown no shift is needed, so the first message appears at once.
				if (lastShiftUp || mMessageQueueNode.Count == 0)
				{					
					IcMessageQueueNode node = GenerateNode();

					if (node != null)
					{
						node.content = mMessageQueue.Dequeue();

						mMessageQueueNode.AddLast(node);
					}

					lastShiftUp = false;
				}
			}
		}
	}

	void ShiftUp(float shift, float time)
	{
		StartCoroutine(ShiftCoroutine(shift, time));
	}

	IEnumerator ShiftCoroutine(float shift, float time)
	{
		// Holding shiftUp true for the whole move keeps Update from starting another shift or
		// adding a node mid-move.
		shiftUp = true;

		LinkedListNode<IcMessageQueueNode> lln = mMessageQueueNode.First;
		while (lln != null)
		{
			IcMessageQueueNode i = lln.Value;
			i.Move(Vector3.up * shift, time);
			lln = lln.Next;
		}

		yield return new WaitForSeconds(time);
		
		shiftUp = false;
		lastShiftUp = true;
	}

	#endregion
	#region interface

	public void AddMessage(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}

		mMessageQueue.Enqueue(text);
	}

	/// <summary>
	/// Only the shown nodes' text objects are destroyed; pending text and pooled nodes stay.
	/// </summary>
	public void Clear()
	{
		for (LinkedListNode<IcMessageQueueNode> lln = mMessageQueueNode.First; lln != null; lln = lln.Next)	
		{
			IcMessageQueueNode i = lln.Value;
			IcRichText label = i.richtext;
			CUtil.Destroy(label.gameObject);
		}

		mMessageQueueNode.Clear();
	}

	#endregion
	#region static

	public static void PushMessage(string text)
	{
		// Both statics reach the instance through the UI manager and do nothing when it has none.
		IcMessageQueue msgQueue = CGameWorld.GetUIManager().MessageQueue;

		if (null != msgQueue)
		{
			msgQueue.AddMessage(text);
		}
	}

	public static void Purge()
	{
		IcMessageQueue msgQueue = CGameWorld.GetUIManager().MessageQueue;

		if (null != msgQueue)
		{
			msgQueue.Clear();
		}
	}
	#endregion
}
