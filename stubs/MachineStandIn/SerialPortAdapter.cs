// Stand-in for the coffee machine: the machine's serial port, System.IO.Ports behind ISerialPort.
using System;
using System.IO.Ports;
using ValbeNia.Services;

namespace MachineStandIn
{
    public class SerialPortAdapter : ISerialPort
    {
        private SerialPort port;

        public event Action DataReceived;

        public bool IsOpen => port?.IsOpen == true;
        public int BaudRate { get => port.BaudRate; set => port.BaudRate = value; }
        public string PortName { get => port.PortName; set => port.PortName = value; }
        public int ReadBufferSize { get => port.ReadBufferSize; set => port.ReadBufferSize = value; }
        public int WriteBufferSize { get => port.WriteBufferSize; set => port.WriteBufferSize = value; }

        public string[] GetPortNames() => SerialPort.GetPortNames();

        public ISerialPort Init(string portName, int baudRate)
        {
            port = new SerialPort(portName, baudRate);
            // Drops SerialPort's sender and event arguments, so subscribers learn only that data
            // arrived, on SerialPort's own event thread.
            port.DataReceived += (sender, e) => DataReceived?.Invoke();
            return this;
        }

        public void Open() => port.Open();
        public int Read(byte[] buffer, int offset, int count) => port.Read(buffer, offset, count);
        public void Write(byte[] buffer, int offset, int count) => port.Write(buffer, offset, count);
        public void Close() => port.Close();
    }
}
