/*
 * Ticket reply holding a user id and that user's status.
 */
using System;

public class UserTicketDto
{
	// ユーザID
	public UInt64			userId { get; set; }
	// ユーザ情報
	public UserStatus		status { get; set; }
}
