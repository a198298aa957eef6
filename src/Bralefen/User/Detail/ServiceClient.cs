/*
 * Wraps one service type for a user: sends go through the user client only while the stored state
 * is RUNNING, and OnCommand hands each incoming command to every registered handler. The userState
 * setter forwards new states to the change callback, and Disconnect turns later sends into no-ops.
 */
using System;
using System.Collections.Generic;

using Bralefen.Common;
using Bralefen.Types;

using Ishtar;

namespace Bralefen.User.Detail
{
	internal class ServiceClient : IServiceClientForUser
	{
		#region Field

		UserClient m_userClient;
		ServiceType m_type;

		List<CommandHandler> m_commandHandlers = new List<CommandHandler>();

		ChangeStateHandler m_changeStateHandler;

		ServiceUserState m_state;

		#endregion

		#region Contructor

		/// <summary>
		/// The given handler is added without a null check, but OnCommand skips null entries, so a
		/// null here is harmless.
		/// </summary>
		public ServiceClient(UserClient userClient, ServiceType type, CommandHandler commandhandler)
		{
			m_userClient = userClient;
			m_type = type;
			m_commandHandlers.Add(commandhandler);
		}

		#endregion

		#region IServiceClientForUser

		public void SendCommand(Command command)
		{
			// After Disconnect this reference is null and the command is dropped without any trace
			// output.
			if (m_userClient == null) {
				return;
			}

			if (m_state == ServiceUserState.RUNNING) {
				m_userClient.SendCommandToService(m_type, command);
			} else {
				Tracer.WriteError("Service is not available!!!");
				Tracer.WriteInfo("service type : " + m_type);
			}
		}

		public void AddCommandHandler(CommandHandler handler)
		{
			if (handler == null) {
				return;
			}

			m_commandHandlers.Add(handler);
		}

		public void RemoveCommandHandler(CommandHandler handler)
		{
			if (handler == null) {
				return;
			}

			// Only the first matching entry is removed, so a handler added twice stays registered
			// once.
			int index = m_commandHandlers.IndexOf(handler);
			if (index >= 0) {
				m_commandHandlers.RemoveAt(index);
			}
		}

		public IUserClient userClient
		{
			get
			{
				return m_userClient;
			}
		}

		public ServiceType serviceType
		{
			get
			{
				return m_type;
			}
		}

		public ServiceUserState userState
		{
			get
			{
				return m_state;
			}
			set
			{
				// UNCHANGED is neither stored nor passed to the callback.
				if (value == ServiceUserState.UNCHANGED) {
					// ステートに変更がない場合の回答であるため、無視。
					return;
				}

				m_state = value;

				if (m_changeStateHandler != null) {
					m_changeStateHandler(value);
				}
			}
		}

		public ChangeStateHandler changeStateHandler
		{
			set
			{
				m_changeStateHandler = value;
			}
		}

		#endregion

		#region Public methods

		public void OnCommand(Command command)
		{
			m_commandHandlers.ForEach((handler) => 
			{
				if (handler != null) {
					handler(command.Clone());
				}
			});
		}

		public void Disconnect()
		{
			// Warning:
			// UserClientのほうがManagerより早く壊れた場合に備えるため、切断のときにはnullを代入するのみにする
			m_userClient = null;
		}

		#endregion
	}
}
