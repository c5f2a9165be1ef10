/*
 * Collects EnergyValue readings keyed by tariff and time and merges repeated keys either by sum
 * (AddValue) or by maximum (AddAndSravnValue). The collected value and state are then copied into
 * DATA records. ApplyValue, IsApplyValue and IsNotDataValue build the tariff part of the lookup
 * key as MCID * 16 + TariffID, so a reading matches only if it was added with a tarifId computed
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALTETRA
{
	internal class EnergyValues : IDisposable
	{
		private Dictionary<string, EnergyValue> cDict;

		public EnergyValues()
		{
			this.cDict = new Dictionary<string, EnergyValue>(500);
		}

		private void ClearValues()
		{
			this.cDict.Clear();
		}

		/// <summary>
		/// The first reading for a key creates the entry with its time-based state; each later
		/// reading for that key is summed in and sets 12 in the state.
		/// </summary>
		public void AddValue(int tarifId, double value, DATETIME dt, DateTime currentDT)
		{
			EnergyValue energyValue;
			string key = EnergyValue.GetKey(Tools.ToDateTime(dt), tarifId);
			if (!this.cDict.ContainsKey(key))
			{
				energyValue = new EnergyValue(tarifId, value, dt, currentDT);
				this.cDict.Add(energyValue.GetKey(), energyValue);
			}
			else
			{
				energyValue = this.cDict[EnergyValue.GetKey(Tools.ToDateTime(dt), tarifId)];
				energyValue.Add(value);
			}
		}

		/// <summary>
		/// Works like AddValue, except that a repeated key keeps the larger of the stored and new
		/// readings and sets 4 in the state.
		/// </summary>
		public void AddAndSravnValue(int tarifId, double value, DATETIME dt, DateTime currentDT)
		{
			EnergyValue energyValue;
			string key = EnergyValue.GetKey(Tools.ToDateTime(dt), tarifId);
			if (!this.cDict.ContainsKey(key))
			{
				energyValue = new EnergyValue(tarifId, value, dt, currentDT);
				this.cDict.Add(energyValue.GetKey(), energyValue);
			}
			else
			{
				energyValue = this.cDict[EnergyValue.GetKey(Tools.ToDateTime(dt), tarifId)];
				energyValue.AddAndSravn(value);
			}
		}

		/// <summary>
		/// MCID 2 with TariffID 3 gives tariff 35. A matching entry overwrites the record's Data
		/// and state. An unmatched record keeps its Data and gets state 3 when its time is at or
		/// after currentDT, otherwise 1.
		/// </summary>
		public unsafe void ApplyValue(DATA* data, DateTime currentDT)
		{
			int num;
			EnergyValue energyValue;
			int tariffID = data->MCID * 16 + data->TariffID;
			DATETIME* dT = &data->DT;
			string key = EnergyValue.GetKey(Tools.ToDateTime(*dT), tariffID);
			if (!this.cDict.ContainsKey(key))
			{
				num = (Tools.ToDateTime(*dT) >= currentDT ? 3 : 1);
				data->state = num;
			}
			else
			{
				energyValue = this.cDict[key];
				data->Data = energyValue.GetValue();
				data->state = energyValue.GetState();
			}
		}

		/// <summary>
		/// Returns false and leaves the record untouched when no entry matches; otherwise it copies
		/// value and state as ApplyValue does and returns true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsApplyValue(DATA* data, DateTime currentDT)
		{
			EnergyValue energyValue;
			int tariffID = data->MCID * 16 + data->TariffID;
			DATETIME dT = data->DT;
			string key = EnergyValue.GetKey(Tools.ToDateTime(dT), tariffID);
			if (!this.cDict.ContainsKey(key))
			{
				return false;
			}
			energyValue = this.cDict[key];
			data->Data = energyValue.GetValue();
			data->state = energyValue.GetState();
			return true;
		}

		/// <summary>
		/// The inverse test: returns false with no change when an entry exists. Otherwise it sets
		/// the record's state to 1 if its time is before currentDT, or 3 if not, and returns true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsNotDataValue(DATA* data, DateTime currentDT)
		{
			int num;
			int num1;
			int tariffID = data->MCID * 16 + data->TariffID;
			DATETIME* dT = &data->DT;
			string key = EnergyValue.GetKey(Tools.ToDateTime(*dT), tariffID);
			if (this.cDict.ContainsKey(key))
			{
				return false;
			}
			if (Tools.ToDateTime(*dT) < currentDT)
			{
				num = 1;
			}
			else
			{
				num = 3;
			}
			num1 = num;
			data->state = num1;
			return true;
		}

		/// <summary>
		/// Only empties the dictionary; with disposing false it does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.cDict.Clear();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
