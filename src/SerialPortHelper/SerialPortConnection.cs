/*
 * Wraps a SerialPort for a Windows Forms program: it opens a port by COM number or by a remembered
 * name, writes and waits for the output buffer to drain, and reads fixed byte counts or bursts
 * that end when the line goes quiet. A successful OpenPort records PortName and SavedBaudRate so
 * Reopen can repeat it, and a failed open clears both. The waits poll BytesToWrite or BytesToRead
 * and call Application.DoEvents, so they block the caller but keep the UI thread pumping. Many
 * methods catch exceptions and report failure as false, 0 or a short array.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace SerialPortHelper
{
internal	class SerialPortConnection
	{        
		public SerialPort Port;


		public string PortName;
		public int SavedBaudRate;

		//波特率
		public int BaudRate
		{
			get { return Port.BaudRate; }
			// Setting the rate also updates SavedBaudRate, so a later Reopen uses the new rate.
			set { SavedBaudRate = Port.BaudRate = value; }
		}
		
		//串口接收缓冲区字节数
		public int BytesAvailable { get { return Port.BytesToRead; } }

		#region 串口属性

		//连接数据设备是否准备好
		public bool IsDsrHolding { get { try { return Port.DsrHolding; } catch { return false; } } }
		
		//串口是否打开
		public bool IsConnected { get { if (Port == null) return false; else return Port.IsOpen; } }
		#endregion

		//清除接收缓冲区数据
		public void ClearInputBuffer() { Port.DiscardInBuffer(); }

		
		//构造函数
		public SerialPortConnection() { }


        ~SerialPortConnection() { ClosePort(); }

        
		//创建串口对象并连接
		public bool OpenComPort(int portNumber, int baudRate)
		{
			// A saved name is reused only for port number 0 with a nonzero baud rate, e.g.
			// OpenComPort(0, 9600) after COM3 reopens COM3 at 9600, while OpenComPort(5, 9600)
			// opens "COM5".
			if (string.IsNullOrEmpty(PortName) || (portNumber != 0) || (baudRate == 0))
				return OpenPort("COM" + portNumber, baudRate);  //连接对应串口
			else
				return OpenPort(PortName, baudRate);//连接之前连接过的串口
		}
		
		//打开串口
		public bool OpenPort(string portName, int baudRate)
		{
			// Any earlier port is closed before the new object replaces it, and the name and rate
			// are stored only after Open succeeds.
			try
			{
				ClosePort();
				Port = new SerialPort(portName, baudRate);
				Port.Open();
				Port.WriteTimeout = 1000;
				Port.ReadTimeout = 1000;
				PortName = portName;
				SavedBaudRate = baudRate;
				return true;
			}
			catch { PortName = ""; SavedBaudRate = 0; return false; }
		}
		
		//根据上一次端口串口连接
		public bool Reopen()
		{
			// After a failed open the name is empty and the rate is 0, so this returns false.
			if (PortName != "" && SavedBaudRate != 0)
				return OpenPort(PortName, SavedBaudRate);
			else
				return false;
		}

		//关闭串口
		public bool ClosePort()
		{
			try
			{
				if (Port != null && Port.IsOpen)
					Port.Close();
				return true;
			}
			catch { return false; }
		}
        #region 发送命令

		//发送命令
		public bool WriteAndWait(byte[] data, int offset, int count)
		{
			//输出流缓冲区
			Port.Write(data, offset, count);
			// Nothing here catches exceptions, and the loop ends only when the driver reports an
			// empty output buffer.
			do
			{
				Application.DoEvents();
			} while (Port.BytesToWrite != 0);//是否所有
			return true;
		}

		//发送命令
		public bool WriteRaw(byte[] data, bool byteByByte = false)
		{
			//输出流缓冲区
			Port.Write(data, 0, data.Length);
			return true;
		}

		//发送命令
		public bool WriteWithPacing(byte[] data, bool byteByByte = false)
		{
			// Waiting before writing keeps new bytes out of the buffer until earlier output has
			// gone, and waiting afterwards makes true mean everything was sent; byte-by-byte mode
			// makes one Write call per byte.
			try
			{
				//使用缓冲区，等串口发送完成之后再使用缓冲区
				while (Port.BytesToWrite != 0) 
					Application.DoEvents();
				
				if (byteByByte)
				{
					for (int i = 0; i < data.Length; i++)
						Port.Write(data, i, 1);//逐字发送
				}
				else
					Port.Write(data, 0, data.Length);//整体发送

				//串口发送完成之后再使用缓冲区
				while (Port.BytesToWrite != 0)
					Application.DoEvents();
				return true;
			}
			catch
			{
				return false;
			}
		}
        #endregion

        #region 接收指定数目的数据
		

        //读取指定数目的数据
		public int ReadInto(ref byte[] buffer, int count, int timeout = 500)
		{
			// The new ReadTimeout stays on the port for later reads, and Read may return fewer
			// than count bytes.
			Port.ReadTimeout = timeout;
			return Port.Read(buffer, 0, count);
		}

		
        //超时方式接收
		public int ReadWithTimeout(ref byte[] buffer, int count, int timeout = 500)
		{
			try
			{
				//等待数据
				if (WaitForBytes(count, timeout))
				{
					//开始读取数据
					Port.Read(buffer, 0, count);
					return count;
				}
				else
					return 0;
			}
			catch
			{
				return 0;
			}
		}

		//接收指定大小的数据缓冲区
		public byte[] ReadBytes(int count, int timeout = 500)
		{
			byte[] buffer = new byte[count];
			// On timeout or error the caller gets a one-byte array instead of null.
			byte[] empty = new byte[1];
			try
			{
				//等待数据
				if (WaitForBytes(count, timeout))
				{
					//开始读取数据
					Port.Read(buffer, 0, count);
					return buffer;
				}
				else
					return empty;
			}
			catch
			{
				return empty;
			}
		}


		//等待指定的数据
		public bool WaitForBytes(int count, int timeout)
		{
			try
			{
				//超时时间
				DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
				// The deadline is checked before each 2 ms sleep, so a 500 ms timeout allows about
				// 250 polls.
				do
				{
					if (DateTime.Now > deadline)
						return false;
					Thread.Sleep(2);
					Application.DoEvents();
				} while (Port.BytesToRead < count);
				return true;
			}
			catch
			{
				return false;
			}
		}
        #endregion
        #region 接收直到特殊结束字符的数据



		//接收数据直到某个特殊结束字符,或者超时
		//在串口接收状态下切换串口会出错
		public byte[] ReadUntilIdle(byte terminator = 0, int maxLength = 999)
		{
			// Starting with different values keeps the first pass from breaking.
			int before = 0;
			int after = 1;
			try
			{
				byte[] data;

				WaitForBytes(1, 500);//至少要收到1个字符
				// Counts taken 20 ms apart decide when input has stopped, e.g. 10 then 10 ends the
				// loop; at most 250 samples, about 5 s.
				for (int i = 0; i < 250; i++)
				{
					//接收超尾了，则立即接收超尾的包
					if (before == after || before >= maxLength)
						break;

					before = Port.BytesToRead;
					Thread.Sleep(20);
					after = Port.BytesToRead;

				}


				// Once maxLength is reached, only maxLength bytes are read and the rest stays
				// buffered.
				int length = before < maxLength ? Port.BytesToRead : maxLength;
				data = new byte[length];
				ReadWithTimeout(ref data, data.Length, 500);//读满为止

				//没有读完整,继续接收
				if (terminator != 0 && length > 0 && data[length - 1] != terminator)
				{
					//递归
					byte[] rest = ReadUntilIdle(terminator, maxLength - length);
					// If the last byte is not the terminator, the recursive call reads the
					// remaining allowance, and its bytes are appended after these.
					byte[] combined = new byte[data.Length + rest.Length];
					Array.Copy(data, 0, combined, 0, data.Length);
					Array.Copy(rest, 0, combined, data.Length, rest.Length);
					return combined;
				}
				else
					return data;
			}
			catch
			{
				// Any exception, including one from a recursive call, discards the partial data.
				return new byte[0];
			}
		}
        #endregion

        /// <summary>
		/// 发送ASCII命令并返回字符串
        /// </summary>
		public string QueryText(byte[] command, int length)
		{
			string text = "";
			ClearInputBuffer();

			WriteAndWait(command, 0, command.Length); //发送数据

			byte[] buffer = new byte[length];
			// The string stays empty unless exactly length bytes arrive, and each byte becomes the
			// char with that code value.
			if (ReadWithTimeout(ref buffer, length, 500) == length) //接收数据
			{
				for (int i = 0; i < length; i++)
				{
					text += Convert.ToChar(buffer[i]);
				}
			}
			return text;
		}

        /// <summary>
		/// 发送命令并校验单字节应答
        /// </summary>
        //等待反馈指定单字节返回，无回复视为接收失败
		public bool VerifyAcknowledgement(byte[] command, byte expected = 0xaa, int count = 1)
		{
			// The reset value always differs from expected, so a byte left from the previous pass
			// cannot count as a match when a read returns nothing.
			byte reset = (byte)(expected == 0 ? 0xff : 0x00);
			try
			{
				byte[] buffer = new byte[1];
				WriteWithPacing(command, false); //发送数据

				for (int i = 0; i < count;i++)
				{
					// Each expected byte gets its own 3000 ms wait.
					int read = ReadWithTimeout(ref buffer, 1, 3000); //接收数据
					if (buffer[0] != expected || read == 0) return false;

					buffer[0] = reset;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
    }
}
