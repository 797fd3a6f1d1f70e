/*
 * Describes one detected cash register: its model, serial and terminal limit.
 */
using System;

namespace EFTPOS_Config
{
	public class ECR_Info
	{
		public ECR_Hardware Hardware;
		public Int32 Max_EFT;
		public String SerialNumber, Model, Version;
	}
}
