/*
 * Stand-in for the Modbus TCP field controller, which can't be had here. It serves a process image
 * on 127.0.0.1, port 502, through libmodbus's own server calls (libmodbus.so.5): coils, discrete
 * inputs, holding and input registers over the whole address range, all zero at the start. What is
 * written stays for later reads while it runs. It serves one client at a time.
 */
using System;
using System.Runtime.InteropServices;

namespace ModbusDevice
{
	/// <summary>
	/// Serves the process image until the process ends.
	/// </summary>
	public class Program
	{
		public static void Main()
		{
			IntPtr context = modbus_new_tcp("127.0.0.1", 502);
			IntPtr image = modbus_mapping_new(65536, 65536, 65536, 65536);
			int server = modbus_tcp_listen(context, 1);
			if(server == -1)
				throw new Exception(Marshal.PtrToStringAnsi(modbus_strerror(Marshal.GetLastWin32Error())));
			// MODBUS_TCP_MAX_ADU_LENGTH
			byte[] request = new byte[260];
			while(true)
			{
				modbus_tcp_accept(context, ref server);
				int length;
				// -1 ends the connection; 0 means the request is to be ignored
				while((length = modbus_receive(context, request)) != -1)
				{
					if(length > 0)
						modbus_reply(context, request, length, image);
				}
				modbus_close(context);
			}
		}

		private const string LIBMODBUS = "libmodbus.so.5";
		[DllImport(LIBMODBUS)]
		private static extern IntPtr modbus_new_tcp(string ip, int port);
		[DllImport(LIBMODBUS)]
		private static extern IntPtr modbus_mapping_new(int bits, int inputBits, int registers, int inputRegisters);
		[DllImport(LIBMODBUS, SetLastError = true)]
		private static extern int modbus_tcp_listen(IntPtr ctx, int connections);
		[DllImport(LIBMODBUS)]
		private static extern int modbus_tcp_accept(IntPtr ctx, ref int socket);
		[DllImport(LIBMODBUS)]
		private static extern int modbus_receive(IntPtr ctx, [Out] byte[] request);
		[DllImport(LIBMODBUS)]
		private static extern int modbus_reply(IntPtr ctx, byte[] request, int length, IntPtr image);
		[DllImport(LIBMODBUS)]
		private static extern void modbus_close(IntPtr ctx);
		[DllImport(LIBMODBUS)]
		private static extern IntPtr modbus_strerror(int errnum);
	}
}
