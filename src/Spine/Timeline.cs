namespace Spine {
	

/** The interface for all timelines. */
public interface Timeline {
	/** Applies this timeline to the skeleton.
	 * @param time The time in seconds. May be less than the previous time for non-sequential playback.
	 * @param events May be null to ignore fired events.
	 * @param alpha 1 applies the full timeline, 0 leaves the skeleton's current pose (as mixing out animations). */
	void Apply (Skeleton skeleton, float lastTime, float time, System.Collections.Generic.List<Event> events, float alpha);
}

}
