// Stand-in for the coffee machine: `dotnet run --project stubs/MachineStandIn -- PORT` opens PORT,
// one end of a pty pair, and answers there as the machine until it is stopped.
using System;
using System.Threading;
using MachineStandIn;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: MachineStandIn PORT");
    return 2;
}
using var machine = new Machine(new SerialPortAdapter(), Console.WriteLine);
machine.Start(args[0]);
Console.WriteLine($"Machine stand-in on {args[0]}, address {Machine.Address}");
Thread.Sleep(Timeout.Infinite);
return 0;
