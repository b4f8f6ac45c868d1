/*
 * Drives one shoe through two painting stages on top of Paint in 3D: colouring its parts and
 * engraving laser patterns. Init reads the prefab's camera paths, operation objects and per-part
 * counters into dictionaries. SetShoesOperationType then picks a stage, swaps the pen prefab and
 * frames the current part, and NextStep walks that stage's sequence. Update, forwarded by
 * ShoesController, moves the pens and reports paint progress to the UI. Each stage sets its finish
 * flag when it runs past its end, and stepping past the end of one stage while the other is
 * already finished starts EndShow.
 */
using System.Collections.Generic;
using Cinemachine;
using PaintIn3D;
using UnityEngine;
using UnityEngine.UI;

public class Shoes : BaseClass
{
	/// <summary>
	/// Init needs the children CameraRoot, Dolly, Operation/ShangSe, Operation/JiGuang and
	/// Operation/Tint; Transform.Find returns null for a missing one and the next access throws.
	/// operationObjectDic and shoesColorDic are filled with Add and emptied only by Release, so a
	/// second Init without a Release in between throws on duplicate keys.
	/// </summary>
	public void Init(GameObject shoesObject, Transform doubleParent, int id)
	{
		this.shoesObject = shoesObject;
		this.id = id;
		this.doubleParent = doubleParent;
		this.root = shoesObject.transform.Find("CameraRoot");
		// The camera root's starting local position is kept so colour steps and EndShow can put it
		// back after laser steps have moved it.
		this.normalRootPos = this.root.transform.localPosition;
		this.dolly = shoesObject.transform.Find("Dolly").GetComponent<ShoesCameraPath>();
		// When two part paths share a part, only the first is kept; pendant paths with the same id
		// are handled the same way below.
		for (int i = 0; i < this.dolly.partPaths.Count; i++)
		{
			if (!this.shoesColorCameraPathDic.ContainsKey(this.dolly.partPaths[i].part))
			{
				this.shoesColorCameraPathDic.Add(this.dolly.partPaths[i].part, this.dolly.partPaths[i]);
			}
		}
		for (int j = 0; j < this.dolly.pendantPaths.Count; j++)
		{
			if (!this.shoesPendantCameraPathDic.ContainsKey(this.dolly.pendantPaths[j].pendantId))
			{
				this.shoesPendantCameraPathDic.Add(this.dolly.pendantPaths[j].pendantId, this.dolly.pendantPaths[j]);
			}
		}
		this.endPaths = shoesObject.transform.Find("Dolly").GetComponent<ShoesShow>().paths;
		this.operationObjectDic.Add(ShoesOperationType.Color, shoesObject.transform.Find("Operation/ShangSe").gameObject);
		this.operationObjectDic.Add(ShoesOperationType.Laser, shoesObject.transform.Find("Operation/JiGuang").gameObject);
		this.InitColor();
		this.InitLaser();
	}

	public void InitColor()
	{
		// The tint overlay starts hidden and is shown only while Tint blinks it.
		this.tintObject = shoesObject.transform.Find("Operation/Tint").gameObject;
		this.tintObject.SetActive(false);
		// Each part has its own channel counter, whose mask becomes the paint mask in SetColorPart
		// and whose ratio is the progress read in SetRateCountColor.
		this.shoesColorDic.Add(ShoesPart.shoesHead, new ShoesColor(ShoesPart.shoesHead, shoesObject.transform.Find("Operation/ShangSe/ShoesHead").GetComponent<P3dChannelCounter>()));
		this.shoesColorDic.Add(ShoesPart.shoesBoard, new ShoesColor(ShoesPart.shoesBoard, shoesObject.transform.Find("Operation/ShangSe/ShoesBoard").GetComponent<P3dChannelCounter>()));
		this.shoesColorDic.Add(ShoesPart.shoesWei, new ShoesColor(ShoesPart.shoesWei, shoesObject.transform.Find("Operation/ShangSe/ShoesWei").GetComponent<P3dChannelCounter>()));
	}

	public void InitLaser()
	{
		this.laserDic.Clear();
		this.shoesMono = this.operationObjectDic[ShoesOperationType.Laser].GetComponent<ShoesMono>();
		for (int i = 0; i < this.shoesMono.laserTexs.Count; i++)
		{
			ShoesLaser laser = this.shoesMono.laserTexs[i];
			this.laserDic.Add(laser.id, laser);
			// The first listed pattern starts the engraving chain, and later ones are reached
			// through nextId. Only -1 is replaced, which Release restores. Add throws if two
			// patterns share an id.
			if (this.currentLaserExectIndex == -1)
			{
				this.currentLaserExectIndex = laser.id;
			}
		}
	}

	/// <summary>
	/// Both progress methods run every frame, but each returns at once unless its stage is the
	/// current one.
	/// </summary>
	public void Update()
	{
		this.SetRateCountColor();
		this.SetRateCountLaser();
		this.SetPos();
		this.SetMoShuiPos();
	}

	public void SetPos()
	{
		// The laser pen faces along the camera's view. Its Laser child is shown only while
		// IsMouseOver is true. On a ray hit within 100 units, Pos sits on the surface and its
		// particles play while IsMouseOver is true; on a miss, Pos floats at the mouse point with
		// its particles stopped.
		if (this.JiGuangBi != null)
		{
			this.JiGuangBi.transform.forward = Camera.main.transform.forward;
			Vector3 mousePos = MonoSingleton<InputController>.Instance.GetMousePos(2f);
			Ray ray = new Ray(Camera.main.transform.position, mousePos - Camera.main.transform.position);
			RaycastHit raycastHit;
			Transform pos = this.JiGuangBi.transform.Find("Pos");
			bool isMouseOver = MonoSingleton<InputController>.Instance.IsMouseOver();
			if (isMouseOver)
			{
				pos.Find("Laser").gameObject.SetActive(true);
			}
			else
			{
				pos.Find("Laser").gameObject.SetActive(false);
			}
			if (Physics.Raycast(ray, out raycastHit, 100f))
			{
				pos.position = raycastHit.point;
				if (isMouseOver)
				{
					pos.GetComponentInChildren<ParticleSystem>().Play();
				}
				else
				{
					pos.GetComponentInChildren<ParticleSystem>().Stop();
				}
			}
			else
			{
				pos.position = mousePos;
				pos.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}
		if (this.bi != null)
		{
			Vector3 brushPos = MonoSingleton<InputController>.Instance.GetMousePos(1f);
			// A zero vector from GetMousePos leaves the brush at its last position.
			if (brushPos != Vector3.zero)
			{
				this.bi.transform.position = brushPos;
			}
			this.bi.transform.forward = Camera.main.transform.forward;
		}
	}

	/// <summary>
	/// Passing the current type does nothing. The selected operation object's paintable textures go
	/// to group 0 and the other object's to group 10; passing none puts both in group 10 and leaves
	/// the pens as they are. Colour uses the Bi brush and laser uses the JiGuangBi pen, and the pen
	/// of the other stage is returned to ObjectManager, so only one pen exists at a time.
	/// </summary>
	public void SetShoesOperationType(ShoesOperationType type)
	{
		if (type == this.currentOperationType)
		{
			return;
		}
		this.currentOperationType = type;
		foreach (ShoesOperationType key in this.operationObjectDic.Keys)
		{
			if (key == type)
			{
				this.SetGroup(this.operationObjectDic[key], 0);
			}
			else
			{
				this.SetGroup(this.operationObjectDic[key], 10);
			}
		}
		if (type == ShoesOperationType.Color)
		{
			if (this.bi == null)
			{
				this.bi = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.shoesPath + "Bi.prefab", null, true);
				this.bi.transform.localScale = Vector3.one;
			}
			if (this.JiGuangBi != null)
			{
				MonoSingleton<ObjectManager>.Instance.ReleaseObject(this.JiGuangBi, false, false);
				this.JiGuangBi = null;
			}
			this.SetColorPart();
		}
		else if (type == ShoesOperationType.Laser)
		{
			if (this.JiGuangBi == null)
			{
				this.JiGuangBi = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.shoesPath + "JiGuangBi.prefab", null, true);
			}
			if (this.bi != null)
			{
				MonoSingleton<ObjectManager>.Instance.ReleaseObject(this.bi, false, false);
				this.bi = null;
			}
			this.SetLaserPart();
		}
	}

	/// <summary>
	/// Callers pass the group as the int 0 or 10.
	/// </summary>
	private void SetGroup(GameObject parent, P3dGroup group)
	{
		P3dPaintableTexture[] textures = parent.GetComponentsInChildren<P3dPaintableTexture>();
		for (int i = 0; i < textures.Length; i++)
		{
			textures[i].Group = group;
		}
	}

	public void NextStep()
	{
		if (this.currentOperationType == ShoesOperationType.Color)
		{
			this.SetNextShoesColor();
			return;
		}
		if (this.currentOperationType == ShoesOperationType.Laser)
		{
			this.SetNextShoesLaser();
		}
	}

	/// <summary>
	/// Frames the part at currentColorExectIndex, which counts from 1 and is cast straight to
	/// ShoesPart.
	/// </summary>
	public bool SetColorPart()
	{
		// With the three parts from InitColor, index 4 is past the end, so colouring is marked
		// finished. An index with no entry, or a part without a camera path, also returns false
		// but leaves the flag alone.
		if (this.currentColorExectIndex > this.shoesColorDic.Count)
		{
			this.isColorFinish = true;
			return false;
		}
		ShoesPart part = (ShoesPart)this.currentColorExectIndex;
		ShoesColor shoesColor;
		if (!this.shoesColorDic.TryGetValue(part, out shoesColor))
		{
			Debug.LogError("当前part未添加 " + part);
			return false;
		}
		this.SetColor(this.currentColor);
		// The colour sphere is scaled to 10, against 1 for laser patterns.
		MonoSingleton<PaintController>.Instance.SetPaintSphereScale(Vector3.one * 10f);
		Texture maskTexture = shoesColor.counter.MaskTexture;
		// The part's counter mask becomes the colour texture's LocalMaskTexture, so painting is
		// limited to that part.
		this.operationObjectDic[ShoesOperationType.Color].GetComponent<P3dPaintableTexture>().LocalMaskTexture = maskTexture;
		if (!this.shoesColorCameraPathDic.TryGetValue(part, out this.cameraPath))
		{
			Debug.Log("缺失对应部位的相机信息！！！ " + part);
			return false;
		}
		if (this.tintId != -1)
		{
			MonoSingleton<CountDownManager>.Instance.StopCountEvent(this.tintId, false);
			this.TintEnd();
		}
		this.tintCount = 0;
		this.tintObject.SetActive(false);
		// Message 6 carries the part's camera angles as a Vector2, its distance and the fixed
		// values 1, false and true. Tint is passed as the callback, so the part blinks when
		// ProduceController invokes it.
		MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 6, this.Tint, new object[]
		{
			(Vector2)this.cameraPath.rootEuler,
			this.cameraPath.distance,
			1f,
			false,
			true
		});
		// Colour steps always use the root's starting position, whereas each laser pattern sets
		// its own.
		this.root.transform.localPosition = this.normalRootPos;
		return true;
	}

	/// <summary>
	/// SetColor can run before the brush exists: the colour is stored and reapplied by
	/// SetColorPart. Reading Renderer.material gives the brush tip its own material instance.
	/// </summary>
	public void SetColor(Color color)
	{
		this.currentColor = color;
		if (this.bi != null)
		{
			this.bi.transform.Find("Bi/Tou").GetComponent<MeshRenderer>().material.SetColor("_Color", color);
		}
		MonoSingleton<PaintController>.Instance.SetPaintsSphereMode(P3dBlendMode.AlphaBlend(Vector4.one));
		MonoSingleton<PaintController>.Instance.SetSphereColor(color);
	}

	/// <summary>
	/// Each call schedules one 0.2 s countdown that sets the current part's mask on the overlay,
	/// toggles it, counts, and calls Tint again. Starting hidden with tintCount 0, six toggles run
	/// over about 1.2 s (shown and hidden three times), and then TintEnd leaves the overlay hidden.
	/// tintId holds the latest countdown so SetColorPart, SetLaserPart and Release can stop the
	/// chain.
	/// </summary>
	public void Tint()
	{
		if (this.tintCount < 6)
		{
			this.tintId = MonoSingleton<CountDownManager>.Instance.AddCountEvent(0.2f, null, delegate(int countId, object param1, object param2, object param3)
			{
				this.tintObject.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", this.shoesColorDic[(ShoesPart)this.currentColorExectIndex].counter.MaskTexture);
				this.tintObject.SetActive(!this.tintObject.activeSelf);
				this.tintCount++;
				this.Tint();
			}, null, null, null);
		}
		else
		{
			this.TintEnd();
		}
	}

	public void TintEnd()
	{
		this.tintObject.SetActive(false);
		// tintId -1 marks that no blink countdown is pending.
		this.tintId = -1;
		this.tintCount = 0;
	}

	public void SetRateCountColor()
	{
		if (this.currentOperationType != ShoesOperationType.Color)
		{
			return;
		}
		ShoesPart part = (ShoesPart)this.currentColorExectIndex;
		ShoesColor shoesColor;
		if (!this.shoesColorDic.TryGetValue(part, out shoesColor))
		{
			Debug.Log("当前part未添加 " + part);
			return;
		}
		// The current part's counter RatioA is sent as message 1 every frame in colour mode; a
		// missing part is logged each frame instead.
		float ratioA = shoesColor.counter.RatioA;
		MonoSingleton<UIManager>.Instance.SendMessage(UIType.colorShoes, 1, null, new object[]
		{
			ratioA
		});
	}

	public void SetMoShuiPos()
	{
		// The brush is gone once the end show has started, though the mode stays Color.
		if (this.currentOperationType != ShoesOperationType.Color || this.bi == null)
		{
			return;
		}
		if (MonoSingleton<InputController>.Instance.IsMouseOver())
		{
			Vector3 mousePos = MonoSingleton<InputController>.Instance.GetMousePos(100f);
			Ray ray = new Ray(Camera.main.transform.position, mousePos - Camera.main.transform.position);
			Debug.DrawRay(Camera.main.transform.position, mousePos - Camera.main.transform.position, Color.red);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, 100f))
			{
				Debug.Log("射线检测到");
				GameObject moShui = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.particlePath + "MoShui.prefab", null, true);
				moShui.transform.position = raycastHit.point;
				// This reads the brush's colour, so bi was checked above.
				moShui.GetComponent<ParticleSystem>().startColor = this.bi.transform.Find("Bi/Tou").GetComponent<MeshRenderer>().material.GetColor("_Color");
				MonoSingleton<CountDownManager>.Instance.AddCountEvent(1f, null, delegate(int countId, object param1, object param2, object param3)
				{
					MonoSingleton<ObjectManager>.Instance.ReleaseObject(moShui, false, false);
				}, null, null, null);
			}
		}
	}

	/// <summary>
	/// For example, from part 3 the index becomes 4 and SetColorPart marks colouring finished and
	/// fails. If engraving is unfinished, the UI gets message 2 with false and the index returns to
	/// 3; isColorFinish stays true, so finishing the laser chain later reaches EndShow. If
	/// engraving is already finished, EndShow runs now.
	/// </summary>
	public void SetNextShoesColor()
	{
		this.currentColorExectIndex++;
		if (!this.SetColorPart())
		{
			if (!this.isLaserFinish)
			{
				MonoSingleton<UIManager>.Instance.SendMessage(UIType.colorShoes, 2, null, new object[]
				{
					false
				});
				this.currentColorExectIndex--;
			}
			else
			{
				this.EndShow();
			}
		}
	}

	public void ResetColor()
	{
		this.operationObjectDic[ShoesOperationType.Color].GetComponent<P3dPaintableTexture>().Clear();
		foreach (ShoesColor shoesColor in this.shoesColorDic.Values)
		{
			// Disabling and then enabling each counter runs its OnDisable and OnEnable.
			shoesColor.counter.enabled = false;
			shoesColor.counter.enabled = true;
		}
		// Colour is no longer done. Returning to part 1 moves the camera; if already on part 1 the
		// camera is left where it is.
		this.isColorFinish = false;
		if (this.currentColorExectIndex != 1)
		{
			this.currentColorExectIndex = 1;
			this.SetColorPart();
		}
	}

	/// <summary>
	/// Frames the pattern at currentLaserExectIndex; -1 means the nextId chain has run out. The
	/// paint sphere switches to ReplaceCustom with a fixed colour and the pattern's shoesTex. The
	/// camera uses the pendant path with the same id: the root moves to its rootPos, and message 6
	/// is sent without a callback, so no blink follows.
	/// </summary>
	public bool SetLaserPart()
	{
		if (this.currentLaserExectIndex == -1)
		{
			this.isLaserFinish = true;
			return false;
		}
		MonoSingleton<PaintController>.Instance.SetPaintsSphereMode(P3dBlendMode.ReplaceCustom(new Color(0.7254902f, 0.18039216f, 0.18039216f, 1f), this.laserDic[this.currentLaserExectIndex].shoesTex, Vector4.one));
		MonoSingleton<PaintController>.Instance.SetPaintSphereScale(Vector3.one);
		ShoesLaser shoesLaser = null;
		if (!this.laserDic.TryGetValue(this.currentLaserExectIndex, out shoesLaser))
		{
			Debug.LogError("当前id未添加 " + this.currentLaserExectIndex);
			return false;
		}
		ShoesPendantPath shoesPendantPath = null;
		if (!this.shoesPendantCameraPathDic.TryGetValue(this.currentLaserExectIndex, out shoesPendantPath))
		{
			Debug.Log("缺失对应id的相机信息！！！ " + this.currentLaserExectIndex);
			return false;
		}
		if (this.tintId != -1)
		{
			MonoSingleton<CountDownManager>.Instance.StopCountEvent(this.tintId, false);
			this.TintEnd();
		}
		this.root.transform.localPosition = shoesPendantPath.rootPos;
		MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 6, null, new object[]
		{
			(Vector2)shoesPendantPath.rootEuler,
			shoesPendantPath.distance,
			1f,
			false,
			true
		});
		return true;
	}

	public void SetRateCountLaser()
	{
		if (this.currentOperationType != ShoesOperationType.Laser)
		{
			return;
		}
		ShoesLaser shoesLaser;
		// An index of -1 or an unknown id sends nothing, with nothing logged.
		if (!this.laserDic.TryGetValue(this.currentLaserExectIndex, out shoesLaser))
		{
			return;
		}
		float ratioA = shoesLaser.counter.RatioA;
		MonoSingleton<UIManager>.Instance.SendMessage(UIType.colorShoes, 1, null, new object[]
		{
			ratioA
		});
	}

	/// <summary>
	/// For example, with patterns 1 → 2 → -1, stepping from 2 sets the index to -1, and
	/// SetLaserPart marks engraving finished and fails. If colouring is unfinished, the UI gets
	/// message 2 with true and the index returns to 2; otherwise EndShow runs.
	/// </summary>
	public void SetNextShoesLaser()
	{
		int lastLaserIndex = this.currentLaserExectIndex;
		this.currentLaserExectIndex = this.laserDic[this.currentLaserExectIndex].nextId;
		if (!this.SetLaserPart())
		{
			if (!this.isColorFinish)
			{
				MonoSingleton<UIManager>.Instance.SendMessage(UIType.colorShoes, 2, null, new object[]
				{
					true
				});
				this.currentLaserExectIndex = lastLaserIndex;
			}
			else
			{
				this.EndShow();
			}
		}
	}

	public void ResetLaser()
	{
		GameObject laser = this.operationObjectDic[ShoesOperationType.Laser];
		laser.GetComponent<P3dPaintableTexture>().Clear();
		MonoSingleton<ObjectManager>.Instance.ReleaseObject(laser, true, false);
		foreach (ShoesLaser shoesLaser in this.laserDic.Values)
		{
			shoesLaser.counter.enabled = false;
			shoesLaser.counter.enabled = true;
		}
		// Engraving is no longer done. Resets to the first listed pattern, which matches the chain
		// start set in InitLaser.
		this.isLaserFinish = false;
		if (this.currentLaserExectIndex != this.shoesMono.laserTexs[0].id)
		{
			this.currentLaserExectIndex = this.shoesMono.laserTexs[0].id;
			this.SetLaserPart();
		}
	}

	/// <summary>
	/// Releases both pens, puts the camera root back, and sends message 8 with the end camera paths
	/// and SuccessShan as the callback. Shoe id 3 instead loads ShowsChange at 200 on each axis and
	/// uses that prefab's paths. One second later, that object moves under the old shoe's parent at
	/// local zero, the old object is released, and both shoesObject and Constr.shoesObject point to
	/// the new one.
	/// </summary>
	public void EndShow()
	{
		if (this.JiGuangBi != null)
		{
			MonoSingleton<ObjectManager>.Instance.ReleaseObject(this.JiGuangBi, false, false);
			this.JiGuangBi = null;
		}
		if (this.bi != null)
		{
			MonoSingleton<ObjectManager>.Instance.ReleaseObject(this.bi, false, false);
			this.bi = null;
		}
		this.root.transform.localPosition = this.normalRootPos;
		if (this.id == 3)
		{
			GameObject newShoes = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.shoesPath + "ShowsChange.prefab", null, true);
			newShoes.transform.position = Vector3.one * 200f;
			this.endPaths = newShoes.transform.Find("Dolly").GetComponent<ShoesShow>().paths;
			MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 8, this.SuccessShan, new object[]
			{
				this.endPaths
			});
			MonoSingleton<CountDownManager>.Instance.AddCountEvent(1f, null, delegate(int countId, object param1, object param2, object param3)
			{
				newShoes.transform.SetParent(this.shoesObject.transform.parent, false);
				newShoes.transform.localPosition = Vector3.zero;
				MonoSingleton<ObjectManager>.Instance.ReleaseObject(this.shoesObject, true, false);
				this.shoesObject = newShoes;
				Constr.shoesObject = this.shoesObject;
			}, null, null, null);
			return;
		}
		MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 8, this.SuccessShan, new object[]
		{
			this.endPaths
		});
	}

	/// <summary>
	/// Plays the first ParticleSystem found under the main camera when message 8 invokes it.
	/// </summary>
	public void SuccessShan()
	{
		Camera.main.GetComponentInChildren<ParticleSystem>().Play();
	}

	/// <summary>
	/// Resets every field to its initial value so a pooled instance can be initialised again; the
	/// pens go back to the object pool and a pending blink is stopped.
	/// </summary>
	public override void Release()
	{
		base.Release();
		if (this.tintId != -1)
		{
			MonoSingleton<CountDownManager>.Instance.StopCountEvent(this.tintId, false);
			this.tintId = -1;
		}
		if (this.JiGuangBi != null)
		{
			MonoSingleton<ObjectManager>.Instance.ReleaseObject(this.JiGuangBi, false, false);
			this.JiGuangBi = null;
		}
		if (this.bi != null)
		{
			MonoSingleton<ObjectManager>.Instance.ReleaseObject(this.bi, false, false);
			this.bi = null;
		}
		this.shoesObject = null;
		this.currentOperationType = ShoesOperationType.none;
		this.operationObjectDic.Clear();
		this.dolly = null;
		this.shoesColorCameraPathDic.Clear();
		this.shoesPendantCameraPathDic.Clear();
		this.shoesColorDic.Clear();
		this.currentColorExectIndex = 1;
		this.tintCount = 0;
		this.tintObject = null;
		this.isColorFinish = false;
		this.isLaserFinish = false;
		this.laserDic.Clear();
		this.currentLaserExectIndex = -1;
		this.endPaths = null;
		this.currentEndShowPath = 0;
	}

	private GameObject shoesObject;

	public ShoesOperationType currentOperationType;

	/// <summary>
	/// Keyed by stage: Operation/ShangSe for colour, Operation/JiGuang for laser.
	/// </summary>
	private Dictionary<ShoesOperationType, GameObject> operationObjectDic = new Dictionary<ShoesOperationType, GameObject>();

	private ShoesCameraPath dolly;

	private Dictionary<ShoesPart, ShoesPartPath> shoesColorCameraPathDic = new Dictionary<ShoesPart, ShoesPartPath>();

	private Dictionary<int, ShoesPendantPath> shoesPendantCameraPathDic = new Dictionary<int, ShoesPendantPath>();

	private Transform root;

	private Vector3 normalRootPos;

	private int id;

	private Dictionary<ShoesPart, ShoesColor> shoesColorDic = new Dictionary<ShoesPart, ShoesColor>();

	/// <summary>
	/// Part index counting from 1 and cast to ShoesPart; one past the last part marks the end of
	/// colouring.
	/// </summary>
	private int currentColorExectIndex = 1;

	private int tintCount;

	private GameObject tintObject;

	/// <summary>
	/// Set once colouring runs past its last part; cleared by ResetColor and Release.
	/// </summary>
	private bool isColorFinish;

	private ShoesPartPath cameraPath;

	private Color currentColor;

	/// <summary>
	/// Id of the pending blink countdown, or -1 when there is none.
	/// </summary>
	public int tintId = -1;

	private GameObject bi;

	private ShoesMono shoesMono;

	/// <summary>
	/// Set once the pattern chain reaches -1; cleared by ResetLaser and Release.
	/// </summary>
	private bool isLaserFinish;

	public Dictionary<int, ShoesLaser> laserDic = new Dictionary<int, ShoesLaser>();

	/// <summary>
	/// Id of the current pattern in laserDic; -1 before InitLaser and after the nextId chain ends.
	/// </summary>
	private int currentLaserExectIndex = -1;

	/// <summary>
	/// End-show camera paths read from ShoesShow; EndShow replaces them for shoe id 3.
	/// </summary>
	public List<ShoesEndPath> endPaths;

	public int currentEndShowPath;

	private GameObject JiGuangBi;

	public Transform doubleParent;
}
