/*
 * Stand-in for the controller's Modbus library class, which can't be had here. It holds only the
 * members that frmMain calls; libmodbus (libmodbus.so.5) does the protocol work. Every call returns
 * 0 on success; on failure it raises OnMBTError with libmodbus's error number and returns it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WAGO.IO.Modbus
{
	/// <summary>
	/// One Modbus TCP connection to a controller.
	/// </summary>
	public class MBTDLL
	{
		public delegate void MBTErrorEventHandler(int ErrorCode);

		/// <summary>
		/// Raised with libmodbus's error number whenever a call fails.
		/// </summary>
		public event MBTErrorEventHandler OnMBTError;

		/// <summary>
		/// libmodbus's context, or IntPtr.Zero while no connection is set up.
		/// </summary>
		private IntPtr m_Context = IntPtr.Zero;

		/// <summary>
		/// Connects to the controller at ip and port, waiting timeout milliseconds for each
		/// response. udp: every caller passes false; Modbus TCP is all this class speaks.
		/// </summary>
		public int Connect(string ip, int port, bool udp, int timeout)
		{
			// a connection still open is dropped first
			Disconnect();
			m_Context = modbus_new_tcp(ip, port);
			if(m_Context == IntPtr.Zero)
				return Check(-1);
			modbus_set_response_timeout(m_Context, (uint)(timeout / 1000), (uint)(timeout % 1000 * 1000));
			return Check(modbus_connect(m_Context));
		}

		/// <summary>
		/// Closes and frees the connection; does nothing when none is open.
		/// </summary>
		public void Disconnect()
		{
			modbus_close(m_Context);
			modbus_free(m_Context);
			m_Context = IntPtr.Zero;
		}

		public void Destroy()
		{
			Disconnect();
		}

		/// <summary>
		/// Reads buffer.Length coils from start. useuid: every caller passes false, so libmodbus's
		/// default unit identifier stays, here and in the other Reads.
		/// </summary>
		public int Read(ushort start, ref bool[] buffer, bool useuid)
		{
			byte[] bits = new byte[buffer.Length];
			int ret = Check(modbus_read_bits(m_Context, start, bits.Length, bits));
			for(int i=0; i<bits.Length; i++)
				buffer[i] = bits[i] != 0;
			return ret;
		}

		/// <summary>
		/// Reads buffer.Length holding registers from start.
		/// </summary>
		public int Read(ushort start, ref ushort[] buffer, bool useuid)
		{
			return Check(modbus_read_registers(m_Context, start, buffer.Length, buffer));
		}

		/// <summary>
		/// Reads two holding registers a value, the low 16 bits of the IEEE-754 value at the lower
		/// address.
		/// </summary>
		public int Read(ushort start, ref float[] buffer, bool useuid)
		{
			ushort[] words = new ushort[buffer.Length * 2];
			int ret = Read(start, ref words, useuid);
			for(int i=0; i<buffer.Length; i++)
				buffer[i] = BitConverter.ToSingle(BitConverter.GetBytes(words[2*i] | (uint)words[2*i+1] << 16), 0);
			return ret;
		}

		/// <summary>
		/// Reads a string of up to length characters, two a register, the first in the low byte. It
		/// ends at the first zero byte.
		/// </summary>
		public int Read(ushort start, ushort length, ref string buffer, bool useuid)
		{
			ushort[] words = new ushort[(length + 1) / 2];
			int ret = Read(start, ref words, useuid);
			StringBuilder text = new StringBuilder();
			for(int i=0; i<length; i++)
			{
				byte c = (byte)(words[i/2] >> (i%2*8));
				if(c == 0)
					break;
				text.Append((char)c);
			}
			buffer = text.ToString();
			return ret;
		}

		/// <summary>
		/// Writes buffer to the coils from start.
		/// </summary>
		public int Write(ushort start, bool[] buffer)
		{
			byte[] bits = new byte[buffer.Length];
			for(int i=0; i<bits.Length; i++)
				bits[i] = (byte)(buffer[i] ? 1 : 0);
			return Check(modbus_write_bits(m_Context, start, bits.Length, bits));
		}

		/// <summary>
		/// Writes buffer to the holding registers from start.
		/// </summary>
		public int Write(ushort start, ushort[] buffer)
		{
			return Check(modbus_write_registers(m_Context, start, buffer.Length, buffer));
		}

		/// <summary>
		/// Writes two registers a value, in the layout that Read uses.
		/// </summary>
		public int Write(ushort start, float[] buffer)
		{
			ushort[] words = new ushort[buffer.Length * 2];
			for(int i=0; i<buffer.Length; i++)
			{
				uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(buffer[i]), 0);
				words[2*i] = (ushort)bits;
				words[2*i+1] = (ushort)(bits >> 16);
			}
			return Write(start, words);
		}

		/// <summary>
		/// Writes the string in the layout that Read uses, with one zero byte after it, padded to
		/// whole registers, so that a shorter string read back does not show the tail of an older one.
		/// </summary>
		public int Write(ushort start, string buffer)
		{
			ushort[] words = new ushort[buffer.Length / 2 + 1];
			for(int i=0; i<buffer.Length; i++)
				words[i/2] |= (ushort)((byte)buffer[i] << (i%2*8));
			return Write(start, words);
		}

		/// <summary>
		/// libmodbus's text for an error number.
		/// </summary>
		public string GetErrorDesc(int ErrorCode)
		{
			return Marshal.PtrToStringAnsi(modbus_strerror(ErrorCode));
		}

		/// <summary>
		/// Turns libmodbus's result into this class's: 0 on success, else errno, which is also
		/// raised as OnMBTError.
		/// </summary>
		private int Check(int rc)
		{
			if(rc != -1)
				return 0;
			int error = Marshal.GetLastWin32Error();
			if(OnMBTError != null)
				OnMBTError(error);
			return error;
		}

		private const string LIBMODBUS = "libmodbus.so.5";
		[DllImport(LIBMODBUS, SetLastError = true)]
		private static extern IntPtr modbus_new_tcp(string ip, int port);
		[DllImport(LIBMODBUS)]
		private static extern int modbus_set_response_timeout(IntPtr ctx, uint sec, uint usec);
		[DllImport(LIBMODBUS, SetLastError = true)]
		private static extern int modbus_connect(IntPtr ctx);
		[DllImport(LIBMODBUS)]
		private static extern void modbus_close(IntPtr ctx);
		[DllImport(LIBMODBUS)]
		private static extern void modbus_free(IntPtr ctx);
		[DllImport(LIBMODBUS)]
		private static extern IntPtr modbus_strerror(int errnum);
		[DllImport(LIBMODBUS, SetLastError = true)]
		private static extern int modbus_read_bits(IntPtr ctx, int addr, int nb, [Out] byte[] dest);
		[DllImport(LIBMODBUS, SetLastError = true)]
		private static extern int modbus_read_registers(IntPtr ctx, int addr, int nb, [Out] ushort[] dest);
		[DllImport(LIBMODBUS, SetLastError = true)]
		private static extern int modbus_write_bits(IntPtr ctx, int addr, int nb, byte[] data);
		[DllImport(LIBMODBUS, SetLastError = true)]
		private static extern int modbus_write_registers(IntPtr ctx, int addr, int nb, ushort[] data);
	}
}
