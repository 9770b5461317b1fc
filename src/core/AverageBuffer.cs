/*
 * Keeps a fixed-size ring of (time, quantity) samples and reports their total quantity over total
 * time as a rate. It flags instability when consecutive samples jump too much. Each Add adds the
 * absolute change from the previous sample to a running delta that resets every five samples.
 * Reaching 2 sets the unstable flag, which clears after 50 further Adds unless retriggered.
 */
using System;
using UnityEngine;

public class AverageBuffer {
	private AverageBufferEntry[] array;
	private int size;
	private int cursor;
	private const int DELTA_EVALUATION_STEPS = 5;
	private const int INSTABILITY_HOLD_STEPS = 50;
	private const float INSTABILITY_THRESHOLD = 2f;
	private int deltaEvaluationStep;
	private int instabilityHoldStep;
	private bool instabilityDetected;
	private float runningDelta;

	public AverageBuffer(int size) {
		this.size = size;
		this.array = new AverageBufferEntry[size];
		Reset();
	}

	public void Reset() {
		for (int i = 0; i < this.size; i++) {
			this.array[i] = new AverageBufferEntry(0, 0);
		}
	}

	public void Add(float time, float entry) {
		if (this.instabilityDetected) {
			this.instabilityHoldStep++;
			if (this.instabilityHoldStep >= INSTABILITY_HOLD_STEPS) {
				this.instabilityHoldStep = 0;
				this.instabilityDetected = false;
			}
		}

		if (this.deltaEvaluationStep >= DELTA_EVALUATION_STEPS) {
			this.deltaEvaluationStep = 0;
			this.runningDelta = 0;
		}

		// Previous slot with wraparound. For size 10 and cursor 0 this is index 9, which before
		// any wrap still holds the zero entry from Reset.
		int lastStep = this.cursor - 1 < 0 ? this.size - 1 : this.cursor - 1;
		AverageBufferEntry cur = array[lastStep];

		this.runningDelta += Mathf.Abs(entry - cur.qty);
		this.deltaEvaluationStep++;

		if (this.runningDelta >= INSTABILITY_THRESHOLD) {
			this.instabilityDetected = true;
		}

		array[cursor].qty = entry;
		array[cursor].time = time;

		cursor = (cursor + 1) % size;
	}

	public float GetAverage() {
		float sum = 0;
		float time = 0;
		for (int i = 0; i < this.size; i++) {
			if (this.array[i] == null) {
				continue;
			}
			sum += this.array[i].qty;
			time += this.array[i].time;
		}

		return time > 0 ? sum / time : 0;
	}

	public bool IsUnstable() {
		return this.instabilityDetected;
	}

	/// <summary>
	/// The result is the rate quotient divided by 60. A negative average measures time for amount
	/// to fall to zero instead of time to fill amountToCap.
	/// </summary>
	public float GetTimeToCap(float amount, float amountToCap, out string timeLabel) {
		float average = GetAverage();
		if (average < 0) {
			timeLabel = "To Zero:";
			return Math.Abs(amount / average) / 60;
		} 

		timeLabel = "To Cap:";
		return (amountToCap / average) / 60;
	}

	private class AverageBufferEntry {
		public float time;
		public float qty;

		public AverageBufferEntry(float time, float qty) {
			this.time = time;
			this.qty = qty;
		}
	}
}
