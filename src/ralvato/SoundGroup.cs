using UnityEngine;

namespace ralvato
{
	public class SoundGroup : SoundObject
	{
		[SerializeField, Range(0f, 1.0f), Tooltip("バス音量")]
		private float BassVolume = 1.0f;
		[Tooltip("消音")]
		public bool Mute;

		private float DefaultVolume = 1.0f;

		/// <summary>音量 : マスター音量連動</summary>
		public override float MasterVolume
		{
			get
			{
				if (Mute) return 0f;
				// The group volume is scaled by its parent. For example, 0.5 under an SE volume of
				// 0.8 gives 0.4; with no parent, the group is the root.
				return this.BassVolume * base.MasterVolume;
			}
			
			set { BassVolume = Mathf.Clamp(value, 0f, 1f); }
		}

		public void Setup()
		{
			// GetComponentsInChildren also returns this object, so it is excluded to avoid making
			// it its own master; a descendant under a nested group keeps that group as its master.
			SoundObject[] SoundObjects = GetComponentsInChildren<SoundObject>();
			foreach (SoundObject obj in SoundObjects)
			{
				if (!obj.Equals(this) && obj.transform.parent.GetComponentInParent<SoundObject>() == this) { obj.master = this; }
			}
		}

		/// <summary>音量を変更する</summary>
		public void SetVolume(float volume)
		{
			// Unlike the MasterVolume setter, this does not clamp the value.
			this.BassVolume = volume;
		}

		public void Reset()
		{
			this.BassVolume = DefaultVolume;
		}

		void Awake()
		{
			// Captures the Inspector value, which Reset later restores.
			DefaultVolume = this.BassVolume;
		}

		void Update()
		{

		}
	}
}
