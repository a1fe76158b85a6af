using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rompi.Model;

namespace Priterex.Models
{
    /// <summary>
    /// Plays an instruction tree from NewCompiler on a lift of floors 1 to 7, one step about a
    /// second apart, and tells the controller each change. It runs on the UI thread: each step
    /// resumes there after its delay.
    /// </summary>
    public class NewPlayer
    {
        private const int StepMilliseconds = 1000;

        private NewPlayerController controller;
        private int floor;
        private DateTime time;
        private int persons;

        /// <summary>
        /// Counts the runs started and cancelled, so a run that is no longer the current one stops
        /// at its next step.
        /// </summary>
        private int run;

        public NewPlayer(NewPlayerController controller)
        {
            this.controller = controller;
        }

        public void setPersons(int persons)
        {
            this.persons = persons;
        }

        /// <summary>
        /// Returns at once; the steps follow, each after its delay. The run ends with
        /// OnPlaybackFinished, also after a run error, but not after cancelar.
        /// </summary>
        public async void ejecutar(List<Instruction> instructions, DateTime time, int floor)
        {
            int current = ++run;
            this.time = time;
            this.floor = floor;

            if (await play(instructions, current))
            {
                await Task.Delay(StepMilliseconds);
            }
            if (current == run)
            {
                controller.OnPlaybackFinished();
            }
        }

        public void cancelar()
        {
            run++;
        }

        /// <summary>
        /// False when the run stops: cancelled, or a run error.
        /// </summary>
        private async Task<bool> play(List<Instruction> instructions, int current)
        {
            foreach (Instruction instruction in instructions)
            {
                switch (instruction.Type)
                {
                    case Instruction.InstructionType.OUTPUT:
                        // Iterations 0, as the preview buttons send, still makes one step.
                        for (int i = 0; i < Math.Max(instruction.Iterations, 1); i++)
                        {
                            if (!await step(instruction.Value, current))
                                return false;
                        }
                        break;
                    case Instruction.InstructionType.REPEAT:
                        for (int i = 0; i < instruction.Iterations; i++)
                        {
                            if (!await play(instruction.children, current))
                                return false;
                        }
                        break;
                    case Instruction.InstructionType.IF:
                        List<Instruction> branch = holds(instruction) ? instruction.children : instruction.fallback?.children;
                        if (branch != null && !await play(branch, current))
                            return false;
                        break;
                    case Instruction.InstructionType.WHILE:
                        while (holds(instruction))
                        {
                            if (!await play(instruction.children, current))
                                return false;
                        }
                        break;
                }
            }
            return true;
        }

        private async Task<bool> step(string output, int current)
        {
            await Task.Delay(StepMilliseconds);
            if (current != run)
                return false;

            time = time.AddMinutes(1);
            if (output == "pause")
            {
                controller.handlePause(true);
                controller.setTime(time.ToString("HH:mm"));
                controller.SetMensaje("Puertas abiertas");
                return true;
            }

            floor += output == "up" ? 1 : -1;
            if (floor > 7 || floor < 1)
            {
                controller.ShowError(floor > 7 ? "El ascensor no puede subir más allá del piso 7" : "El ascensor no puede bajar más allá del piso 1");
                return false;
            }
            controller.handlePause(false);
            controller.setFloor("Piso " + floor);
            controller.setTime(time.ToString("HH:mm"));
            controller.SetMensaje(output == "up" ? "Subiendo" : "Bajando");
            return true;
        }

        /// <summary>
        /// piso and personas compare as numbers, hora as a time of day to the minute.
        /// </summary>
        private bool holds(Instruction condition)
        {
            int actual;
            int expected;
            if (condition.Value == "hora")
            {
                DateTime hora = DateTime.Parse(condition.Comparator);
                actual = time.Hour * 60 + time.Minute;
                expected = hora.Hour * 60 + hora.Minute;
            }
            else
            {
                actual = condition.Value == "piso" ? floor : persons;
                expected = int.Parse(condition.Comparator);
            }

            switch (condition.Operator)
            {
                case "eq":
                    return actual == expected;
                case "neq":
                    return actual != expected;
                case "lt":
                    return actual < expected;
                case "let":
                    return actual <= expected;
                case "gt":
                    return actual > expected;
                default:
                    return actual >= expected;
            }
        }
    }
}
