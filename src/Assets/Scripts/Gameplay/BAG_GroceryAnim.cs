/*
 * Drives a grocery's facial expressions and its body animation. Callers ask for a reaction by type
 * or an extra sequence by name. Eye and mouth requests join per-feature active lists, and Update
 * picks the highest-priority entry in each list and shifts the UVs of that feature's vertices on a
 * combined copy of the face mesh. Body requests add the clip to the child Animation and blend it
 * in. Non-looping requests start a coroutine that stops them after their duration or clip length,
 * and a shared play counter keeps an older timer from ending a later replay of the same sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BAG_GroceryAnim : MonoBehaviour
{
    
	#region Inspector Properties	
	/// <summary>
	/// Its Renderer gates every face change, and its SkinnedMeshRenderer supplies the mesh whose
	/// UVs are rewritten.
	/// </summary>
	public GameObject faceObj;
    /// <summary>
    /// Face state name shown for eyes and mouth whenever that feature has no active sequence; if no
    /// FaceState has this name, the base UVs (zero offset) are shown.
    /// </summary>
    public string defaultFaceName;
	/// <summary>
	/// Searched by name; each entry carries one UV offset for the eyes and one for the mouth.
	/// </summary>
	public FaceState[] faceStates;
    public GroceryAnimSequence idleAnim;
	public GroceryAnimSequence fallImpactAnim;
    public GroceryAnimSequence nervousAnim;
    public GroceryAnimSequence dizzyAnim;
    /// <summary>
    /// Reached only by exact animName through the PlayGeneric methods, which start eye and mouth
    /// playback with no stop timer.
    /// </summary>
    public GroceryAnimSequenceGeneral[] otherAnims;
    /// <summary>
    /// Hidden because Awake overwrites it with the Animation found on this object or its children.
    /// </summary>
    [HideInInspector] public Animation anim;
	#endregion

	#region Private
    private Renderer faceRenderer;
    /// <summary>
    /// Active sequences per feature; an entry stays until a stop removes it, and only the highest
    /// facePriority among them is drawn.
    /// </summary>
    private List<GroceryAnimSequence> eyeSequences;
    private List<GroceryAnimSequence> mouthSequences;
    private List<GroceryAnimSequence> bodySequences;
    /// <summary>
    /// Both flags start true so the first Update applies the default face even when nothing is
    /// playing.
    /// </summary>
    private bool eyeSequencesChanged = true;
    private bool mouthSequencesChanged = true;
    // the number of each sequence's latest playback: a delayed stop ends only the playback that started it
    private Dictionary<GroceryAnimSequence, int> eyePlays = new Dictionary<GroceryAnimSequence, int>();
    private Dictionary<GroceryAnimSequence, int> mouthPlays = new Dictionary<GroceryAnimSequence, int>();
    private Dictionary<GroceryAnimSequence, int> bodyPlays = new Dictionary<GroceryAnimSequence, int>();
    /// <summary>
    /// Shared by eyes, mouth and body; every non-looping start takes the next number, so numbers
    /// never repeat across features.
    /// </summary>
    private int plays;

    private Mesh faceMesh;
    /// <summary>
    /// Base UVs captured once after combining; offsets are added to these, not to the current UVs,
    /// so setting the same face twice does not drift.
    /// </summary>
    private Vector2[] faceUV;
    /// <summary>
    /// Reused buffer holding the current UVs while one feature's vertices are rewritten.
    /// </summary>
    private Vector2[] faceUVTemp;
    private Vector2[] faceEyesUVDefault;
    /// <summary>
    /// Mesh vertex indices that move with the eyes, filled in Face_Init from the range table.
    /// </summary>
    private int[] faceEyesIndex;
    private Vector2[] faceMouthUVDefault;
    private int[] faceMouthIndex;

    private BAG_GroceryDynamicEyes dynamicEyes;

    /// <summary>
    /// Contiguous vertex range: index of the first vertex and number of vertices.
    /// </summary>
    public struct FaceVertexOffset {
		public FaceVertexOffset(int pStart, int pCount) { start = pStart; count = pCount; }
        public int start;
        public int count;
    }
    /// <summary>
    /// Eye vertex ranges indexed by (int)groceryType; entry 0 has count 0, so that value moves no
    /// eye vertices, and every type value used must have an entry.
    /// </summary>
    private static readonly FaceVertexOffset[] FACE_EYES_VERTEX_COUNT = new FaceVertexOffset[] {
		default(FaceVertexOffset),
		new FaceVertexOffset(  0,  6),
		new FaceVertexOffset(  0,  8),
		new FaceVertexOffset(  6,  6),
		new FaceVertexOffset(  0,  6),
		new FaceVertexOffset(  0,  8),
		new FaceVertexOffset( 0,21),
		new FaceVertexOffset( 15, 21),
		new FaceVertexOffset( 0,  6),
		new FaceVertexOffset( 0,  8),
		new FaceVertexOffset(  4,  4),
	};		
	/// <summary>
	/// Mouth vertex ranges, indexed the same way as the eye table.
	/// </summary>
	private static readonly FaceVertexOffset[] FACE_MOUTH_VERTEX_COUNT = new FaceVertexOffset[] {
		default(FaceVertexOffset),
		new FaceVertexOffset(  6,  6),
		new FaceVertexOffset(  8,  4),
		new FaceVertexOffset(  0,  6),
		new FaceVertexOffset(  6,  6),
		new FaceVertexOffset(  8,  6),
		new FaceVertexOffset( 21,  10),
		new FaceVertexOffset( 0, 15),
		new FaceVertexOffset(  6,  6),
		new FaceVertexOffset(  8,  8),
		new FaceVertexOffset(  0,  4),
	};		
	#endregion
	
    void Awake() 
    {
        // A missing Animation is only logged; Awake carries on.
        anim = GetComponentInChildren<Animation>();
        if (anim == null)
        {
            Debug.LogError(name + " has a BAG_GroceryAnim component, but no Animation component!");
        }
        if (faceObj != null)
        {
            faceRenderer = faceObj.GetComponent<Renderer>();
        }

        // Fixed priorities overwrite any Inspector values: idle 0, nervous 5, fall impact 10,
        // dizzy 20. When nervous and dizzy are both active, dizzy's face is drawn.
        idleAnim.reactionType = ReactionType.Idle;
        idleAnim.facePriority = 00;
        nervousAnim.reactionType = ReactionType.Nervous;
        nervousAnim.facePriority = 05;
        fallImpactAnim.reactionType = ReactionType.FallImpact;
        fallImpactAnim.facePriority = 10;
        dizzyAnim.reactionType = ReactionType.Dizzy;
        dizzyAnim.facePriority = 20;

        mouthSequences = new List<GroceryAnimSequence>();
        eyeSequences = new List<GroceryAnimSequence>();
        bodySequences = new List<GroceryAnimSequence>();

        // May stay null; Face_EyesSet checks it before use.
        dynamicEyes = GetComponentInChildren<BAG_GroceryDynamicEyes>();
    }
    
	// Use this for initialization
	void Start () 
	{
		// Builds the mesh copy and index arrays before Update first changes the face.
		Face_Init();
	}
	
	// Update is called once per frame
	void Update () 
	{		
        UpdateEyes();
        UpdateMouth();
	}

    private void UpdateEyes()
    {
        // Only recomputes after the list changed. The scan uses a strict comparison, so among
        // equal priorities the earliest added wins; with two entries at 5 and one at 20, the 20 is
        // drawn.
        if (eyeSequencesChanged)
        {
            if (eyeSequences.Count > 0)
            {
                GroceryAnimSequence playingAnim = eyeSequences[0];
                for (int i = 1; i < eyeSequences.Count; ++i)
                {
                    if (eyeSequences[i].facePriority > playingAnim.facePriority)
                    {
                        playingAnim = eyeSequences[i];
                    }
                }

                Face_EyesSet(playingAnim.eyeName);
            }
            else
            {
                Face_EyesSet(defaultFaceName);
            }
            eyeSequencesChanged = false;
        }
    }

    private void UpdateMouth()
    {
        // Same selection as the eye update, using mouthName.
        if (mouthSequencesChanged)
        {
            if (mouthSequences.Count > 0)
            {
                GroceryAnimSequence playingAnim = mouthSequences[0];
                for (int i = 1; i < mouthSequences.Count; ++i)
                {
                    if (mouthSequences[i].facePriority > playingAnim.facePriority)
                    {
                        playingAnim = mouthSequences[i];
                    }
                }

                Face_MouthSet(playingAnim.mouthName);
            }
            else
            {
                Face_MouthSet(defaultFaceName);
            }

            mouthSequencesChanged = false;
        }
    }

    /// <summary>
    /// Resolves the reaction through GetAnimSequence, which picks by reaction alone.
    /// </summary>
    public void PlayFaceBodyAnim(ReactionType reaction)
    {
        PlayFaceBodyAnim(reaction, GroceryType.NONE);
    }
    
	/// <summary>
	/// Eyes and mouth get timed stops here (explicitStop false); body timing follows the clip's
	/// loop flag.
	/// </summary>
	public void PlayFaceBodyAnim(ReactionType reaction, GroceryType reactTo)
    {
        GroceryAnimSequence sequence = GetAnimSequence(reaction, reactTo);
        PlayMouthAnim(sequence, false);
        PlayEyeAnim(sequence, false);
        PlayBodyAnim(sequence);
    }

    public void PlayFaceAnim(ReactionType reaction)
    {
        PlayFaceAnim(reaction, GroceryType.NONE, false);
    }

    /// <summary>
    /// With explicitStop true no timer starts, so the face stays until a stop call removes it.
    /// </summary>
    public void PlayFaceAnim(ReactionType reaction, GroceryType reactTo, bool explicitStop)
    {
        GroceryAnimSequence sequence = GetAnimSequence(reaction, reactTo);
        PlayMouthAnim(sequence, explicitStop);
        PlayEyeAnim(sequence, explicitStop);
    }

	public void PlayEyeAnim(ReactionType reaction, bool explicitStop)
    {
        GroceryAnimSequence sequence = GetAnimSequence(reaction, GroceryType.NONE);
        PlayEyeAnim(sequence, explicitStop);
    }

    public void PlayMouthAnim(ReactionType reaction, bool explicitStop)
    {
        GroceryAnimSequence sequence = GetAnimSequence(reaction, GroceryType.NONE);
        PlayMouthAnim(sequence, explicitStop);
    }

    /// <summary>
    /// Null sequences and ones without a mouth name are ignored. A sequence already in the list is
    /// not restarted, so its first timer keeps running. Looping sequences get no play number and no
    /// timer. Otherwise a positive duration wins, then the clip length; with neither, or with
    /// explicitStop, the entry stays until stopped. Example: duration 0 and a 1.5 s clip remove it
    /// after 1.5 s.
    /// </summary>
    private void PlayMouthAnim(GroceryAnimSequence animSequence, bool explicitStop)
    {
        if (animSequence != null)
        {
            if (animSequence.mouthName != string.Empty)
            {
                if (!mouthSequences.Contains(animSequence))
                {
                    mouthSequences.Add(animSequence);
                    mouthSequencesChanged = true;
                    if (!animSequence.loop)
                    {
                        // Stores this start's number; the coroutine receives the same value and
                        // stops the sequence only if no later start has replaced it. Example:
                        // started as play 3, stopped, restarted as play 7; the first timer wakes,
                        // sees 7 instead of 3, and does nothing.
                        mouthPlays[animSequence] = ++plays;
                        if (animSequence.duration > 0.0f && !explicitStop)
                        {
                            StartCoroutine(StopMouthAnimDelay(animSequence, plays, animSequence.duration));
                        }
                        else if (animSequence.animClip != null && !explicitStop)
                        {
                            StartCoroutine(StopMouthAnimDelay(animSequence, plays, animSequence.animClip.length));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the mouth version, using eyeName, eyeSequences and eyePlays.
    /// </summary>
    private void PlayEyeAnim(GroceryAnimSequence animSequence, bool explicitStop)
    {
        if (animSequence != null)
        {
            if (animSequence.eyeName != string.Empty)
            {
                if (!eyeSequences.Contains(animSequence))
                {
                    eyeSequences.Add(animSequence);
                    eyeSequencesChanged = true;
                    if (!animSequence.loop)
                    {
                        eyePlays[animSequence] = ++plays;
                        if (animSequence.duration > 0.0f && !explicitStop)
                        {
                            StartCoroutine(StopEyeAnimDelay(animSequence, plays, animSequence.duration));
                        }
                        else if (animSequence.animClip != null && !explicitStop)
                        {
                            StartCoroutine(StopEyeAnimDelay(animSequence, plays, animSequence.animClip.length));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every otherAnims entry whose animName matches exactly is played, so duplicates all play; no
    /// match does nothing. No timer is started, so the caller must stop it.
    /// </summary>
    public void PlayGenericEyeAnim(string pAnimName)
    {
        for( int ii=0; ii<otherAnims.Length; ++ii)
        {
            if( string.Compare( pAnimName, otherAnims[ii].animName )==0 )
            {
                PlayEyeAnim(otherAnims[ii],true);
            }
        }
    }
    
    public void PlayGenericMouthAnim(string pAnimName)
    {
        for( int ii=0; ii<otherAnims.Length; ++ii)
        {
            if( string.Compare( pAnimName, otherAnims[ii].animName )==0 )
            {
                PlayMouthAnim(otherAnims[ii],true);
            }
        }
    }

    /// <summary>
    /// Mouth is added before eyes for each match; both wait for an explicit stop.
    /// </summary>
    public void PlayGenericFaceAnim(string pAnimName)
    {
        for( int ii=0; ii<otherAnims.Length; ++ii)
        {
            if( string.Compare( pAnimName, otherAnims[ii].animName )==0 )
            {
                PlayMouthAnim(otherAnims[ii],true);
                PlayEyeAnim(otherAnims[ii],true);
            }
        }
    }
    
    /// <summary>
    /// Body playback has no explicitStop, so a non-looping match still stops itself after its clip
    /// length.
    /// </summary>
    public void PlayGenericBodyAnim(string pAnimName)
    {
        for( int ii=0; ii<otherAnims.Length; ++ii)
        {
            if( string.Compare( pAnimName, otherAnims[ii].animName )==0 )
            {
                PlayBodyAnim(otherAnims[ii]);
            }
        }
    }

    public void StopFaceAnim(ReactionType reaction)
    {
        StopEyeAnim(reaction);
        StopMouthAnim(reaction);
    }

    /// <summary>
    /// Removes only the first active eye sequence with this reaction type; the flag makes the next
    /// Update choose a new face.
    /// </summary>
    public void StopEyeAnim(ReactionType reaction)
    {
        GroceryAnimSequence playing = GetPlayingAnim(eyeSequences, reaction);
        if (playing != null)
        {
            eyeSequences.Remove(playing);
            eyeSequencesChanged = true;
        }
    }

    public void StopMouthAnim(ReactionType reaction)
    {
        GroceryAnimSequence playing = GetPlayingAnim(mouthSequences, reaction);
        if (playing != null)
        {
            mouthSequences.Remove(playing);
            mouthSequencesChanged = true;
        }
    }

    /// <summary>
    /// Next Update falls back to defaultFaceName for both features; body animation is not touched.
    /// </summary>
    public void StopAllFaceAnim()
    {
        eyeSequences.Clear();
        mouthSequences.Clear();

        eyeSequencesChanged = true;
        mouthSequencesChanged = true;
    }

    public void PlayBodyAnim(ReactionType reaction)
    {
        PlayBodyAnim(reaction, GroceryType.NONE);
    }
    
	public void PlayBodyAnim(ReactionType reaction, GroceryType reactTo)
    {
        GroceryAnimSequence sequence = GetAnimSequence(reaction, reactTo);
        PlayBodyAnim(sequence);
    }

    /// <summary>
    /// Ignored without a clip or while already active. The clip is added under its ToString name,
    /// the same name used to blend and stop it. Looping clips repeat until StopBodyAnim; others use
    /// ClampForever to hold the last frame and are stopped after the clip length. Blend fades the
    /// clip in without stopping other states.
    /// </summary>
    private void PlayBodyAnim(GroceryAnimSequence animSequence)
    {
        if (animSequence != null)
        {
            if (animSequence.animClip != null)
            {
                if (!bodySequences.Contains(animSequence))
                {
                    anim.AddClip(animSequence.animClip, animSequence.animClip.ToString());
                    if (animSequence.loop)
                    {
                        animSequence.animClip.wrapMode = WrapMode.Loop;
                    }
                    else
                    {
                        animSequence.animClip.wrapMode = WrapMode.ClampForever;
                        // Same play-number guard as the face timers.
                        bodyPlays[animSequence] = ++plays;
                        StartCoroutine(StopBodyAnimDelay(animSequence, plays, animSequence.animClip.length));
                    }
                    anim.Blend(animSequence.animClip.ToString());
                    bodySequences.Add(animSequence);
                }
            }
        }
    }

    /// <summary>
    /// Stops the first matching body sequence, then samples its clip at time 0 so the object takes
    /// the clip's first-frame pose instead of holding the pose where it stopped.
    /// </summary>
    public void StopBodyAnim(ReactionType reaction)
    {
        GroceryAnimSequence playing = GetPlayingAnim(bodySequences, reaction);
        if (playing != null)
        {
            anim.Stop(playing.animClip.ToString());
            anim.gameObject.SampleAnimation(playing.animClip, 0.0f);
            bodySequences.Remove(playing);
        }
    }

    /// <summary>
    /// Changes the speed of every state the Animation holds at call time; clips added later are not
    /// affected.
    /// </summary>
    public void SetSpeed(float pValue)
    {
        foreach (AnimationState state in anim)
        {
            state.speed = pValue;
        }
    }

    /// <summary>
    /// Maps the reaction to one of the four Inspector sequences; any other reaction yields null,
    /// which each private Play method treats as a no-op. reactTo is not consulted.
    /// </summary>
    private GroceryAnimSequence GetAnimSequence(ReactionType reaction, GroceryType reactTo)
    {
        switch (reaction)
        {
            case ReactionType.Idle:
                return idleAnim;
            case ReactionType.FallImpact:
                return fallImpactAnim;
            case ReactionType.Nervous:
                return nervousAnim;
            case ReactionType.Dizzy:
                return dizzyAnim;
        }
        return null;
    }

    /// <summary>
    /// Returns the last entry whose groceryType matches, falling back to the first entry, and null
    /// for an empty array.
    /// </summary>
    private GroceryAnimSequence GetSequenceFromList(GroceryAnimSequence[] list, GroceryType reactTo)
    {
        if (list.Length <= 0)
        {
            return null;
        }
        GroceryAnimSequence sequenceToPlay = list[0];
        for (int i = 0; i < list.Length; ++i)
        {
            if (list[i].groceryType == reactTo)
            {
                sequenceToPlay = list[i];
            }
        }
        return sequenceToPlay;
    }

    /// <summary>
    /// Linear scan; returns the first entry with the reaction, or null when none matches.
    /// </summary>
    private GroceryAnimSequence GetPlayingAnim(List<GroceryAnimSequence> animList, ReactionType reaction)
    { 
        for (int i = 0; i < animList.Count; ++i)
        {
            if (animList[i].reactionType == reaction)
            {
                return animList[i];
            }
        }
        return null;
    }

    IEnumerator StopBodyAnimDelay(GroceryAnimSequence sequence, int play, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The entry always exists because the play number is written before the coroutine starts.
        if (bodyPlays[sequence] == play)
        {
            StopBodyAnim(sequence.reactionType);
        }
    }

    IEnumerator StopMouthAnimDelay(GroceryAnimSequence sequence, int play, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (mouthPlays[sequence] == play)
        {
            StopMouthAnim(sequence.reactionType);
        }
    }

    IEnumerator StopEyeAnimDelay(GroceryAnimSequence sequence, int play, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (eyePlays[sequence] == play)
        {
            StopEyeAnim(sequence.reactionType);
        }
    }

    /// <summary>
    /// Unlike the other timers this has no play-number check, so it stops whatever eye and mouth
    /// sequences of that reaction are active when it wakes.
    /// </summary>
    IEnumerator StopFaceAnimDelay(ReactionType reaction, float delay)
    {
        yield return new WaitForSeconds(delay);
        StopFaceAnim(reaction);
    }

    
	/// <summary>
	/// Without a renderer nothing changes. The loop does not break, so the last face state with the
	/// name wins; an unknown name applies a zero offset, restoring the base mouth UVs.
	/// </summary>
	private void Face_MouthSet( string mouthName )
	{
        if (faceRenderer != null)
        {
            int faceIndex = -1;
            for (int ii = 0; ii < faceStates.Length; ++ii)
            {
                if (faceStates[ii].name == mouthName)
                {
                    faceIndex = ii;
                }
            }
            if (faceIndex != -1)
            {
                Face_SetMouthOffsets(faceStates[faceIndex].mouthOffset);
            }
            else
            {
                Face_SetMouthOffsets(Vector2.zero);
            }
        }
	}
    
	private void Face_EyesSet( string eyeName )
	{
        if (faceRenderer != null)
        {
            int faceIndex = -1;
            for (int ii = 0; ii < faceStates.Length; ++ii)
            {
                if (faceStates[ii].name == eyeName)
                {
                    faceIndex = ii;
                }
            }
            if (dynamicEyes != null)
            {
                // Receives true exactly when no face state matched the eye name.
                dynamicEyes.Activate(faceIndex == -1);
            }
            if (faceIndex != -1)
            {
                Face_SetEyeOffsets(faceStates[faceIndex].eyeOffset);
            }
            else
            {
                Face_SetEyeOffsets(Vector2.zero);
            }
        }
	}


	/// <summary>
	/// Starts from the mesh's current UVs so an applied mouth offset survives, then rewrites only
	/// eye vertices as base UV plus offset. Example: base (0.25, 0.5) with offset (0.25, 0) becomes
	/// (0.5, 0.5). Assigning uv back is what updates the mesh.
	/// </summary>
	private void Face_SetEyeOffsets( Vector2 eyeOffset )
	{
        faceMesh.uv.CopyTo(faceUVTemp, 0);
        
		for (int ii = 0; ii < faceEyesIndex.Length; ++ii)
		{
            faceUVTemp[faceEyesIndex[ii]].x = faceUV[faceEyesIndex[ii]].x + eyeOffset.x;
            faceUVTemp[faceEyesIndex[ii]].y = faceUV[faceEyesIndex[ii]].y + eyeOffset.y;
		}
		faceMesh.uv = faceUVTemp;
	}
    
	/// <summary>
	/// Mirror of the eye version, so an applied eye offset survives.
	/// </summary>
	private void Face_SetMouthOffsets( Vector2 mouthOffset )
	{
		faceMesh.uv.CopyTo(faceUVTemp, 0);
        
		for (int ii = 0; ii < faceMouthIndex.Length; ++ii)
		{
            faceUVTemp[faceMouthIndex[ii]].x = faceUV[faceMouthIndex[ii]].x + mouthOffset.x;
            faceUVTemp[faceMouthIndex[ii]].y = faceUV[faceMouthIndex[ii]].y + mouthOffset.y;
		}
		faceMesh.uv = faceUVTemp;
	}
    
	/// <summary>
	/// Needs a BAG_Grocery with groceryData on this object, and a SkinnedMeshRenderer on faceObj
	/// when faceObj is set.
	/// </summary>
	private void Face_Init()
	{
		BAG_Grocery grocery = GetComponent<BAG_Grocery>();

		if (faceObj != null)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = faceObj.GetComponent<SkinnedMeshRenderer>();
		    List<CombineInstance> combine = new List<CombineInstance>();
		    
		    // One CombineInstance per submesh of the shared mesh; combining with mergeSubMeshes
		    // true and useMatrices false yields a single-submesh mesh built without transforms.
		    for (int i = 0; i < skinnedMeshRenderer.sharedMesh.subMeshCount; ++i) 
		    {
		        CombineInstance ci = new CombineInstance();
		        ci.mesh = skinnedMeshRenderer.sharedMesh;
		        ci.subMeshIndex = i;
		        combine.Add(ci);
		    }

		    // The new mesh replaces the renderer's sharedMesh, so later UV writes go to this copy.
		    skinnedMeshRenderer.sharedMesh = new Mesh();
		    skinnedMeshRenderer.sharedMesh.CombineMeshes(combine.ToArray(), true, false);
		    faceMesh = skinnedMeshRenderer.sharedMesh;

			faceUV = new Vector2[faceMesh.uv.Length];
		    faceUVTemp = new Vector2[faceMesh.uv.Length];
		
		    faceMesh.uv.CopyTo(faceUV, 0);
		    
	        // Indices run from start to start+count-1; a range of (6, 6) gives vertices 6 through
	        // 11.
	        FaceVertexOffset eyesRange = FACE_EYES_VERTEX_COUNT[(int)grocery.groceryData.groceryType];
	        faceEyesIndex = new int[eyesRange.count];
			faceEyesUVDefault = new Vector2[eyesRange.count];
			for (int i = 0; i < eyesRange.count; i++) 
			{
				faceEyesIndex[i] = eyesRange.start + i;
				faceEyesUVDefault[i] = faceMesh.uv[eyesRange.start + i];
			}
	        
	        FaceVertexOffset mouthRange = FACE_MOUTH_VERTEX_COUNT[(int)grocery.groceryData.groceryType];
	        faceMouthIndex = new int[mouthRange.count];
			faceMouthUVDefault = new Vector2[mouthRange.count];
			for (int i = 0; i < mouthRange.count; i++) 
			{
				faceMouthIndex[i] = mouthRange.start + i;
				faceMouthUVDefault[i] = faceMesh.uv[mouthRange.start + i];
			}
		}
	}

	
	/// <summary>
	/// Logs each base UV on its own line, then all of them again as one block of "{x, y}" lines.
	/// </summary>
	private void Face_Trace()
	{
		string txt = string.Empty;
	    for (int i = 0; i < faceUV.Length; ++i) 
	    {
			Util.Log(i + " : " + faceUV[i]);
			txt = txt + "{" + faceUV[i].x + ", " + faceUV[i].y + "}\n";
		}
		Util.Log(txt);
	}
}
